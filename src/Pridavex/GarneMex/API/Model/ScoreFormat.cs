namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// ScoreFomat enum defines the formatting style when using the displayString property of a score object.
	/// </summary>
	public enum ScoreFormat
	{
		/// <summary>
		/// The default one format.
		/// </summary>
		Default,

		/// <summary>
		/// Includes only the score.
		/// </summary>
		ScoreOnly,

		/// <summary>
		/// Both level and mode are in.
		/// </summary>
		LevelAndMode,

		/// <summary>
		/// Only level.
		/// </summary>
		LevelOnly,

		/// <summary>
		/// Only mode.
		/// </summary>
		ModeOnly,

		/// <summary>
		/// Level and score
		/// </summary>
		ScoreAndLevel
	}
}
