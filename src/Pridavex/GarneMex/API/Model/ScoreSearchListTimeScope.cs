namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Define the time scope to be used when a score list is requested.
	/// </summary>
	public enum ScoreSearchListTimeScope
	{
		/// <summary>
		/// Match no scores.
		/// </summary>
		None,

		/// <summary>
		/// Match all time.
		/// </summary>
		Global,

		/// <summary>
		/// Scores achieved in the last 7 days.
		/// </summary>
		Days7,

		/// <summary>
		/// Scores achieved in the last 30 days.
		/// </summary>
		Days30,


		/// <summary>
		/// Scores achieved in the last 24 hours.
		/// </summary>
		Hours24
	}
}
