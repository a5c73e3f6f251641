namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// General activities tab i.e the user's feeds.
	/// </summary>
	public enum ActivitiesList
	{
		/// <summary>
		/// The general activities tab like feeds.
		/// </summary>
		General,

		/// <summary>
		/// Availability only for the current user, the feeds for his friends.
		/// </summary>
		Friends,

		/// <summary>
		/// The feeds related to a specific game.
		/// </summary>
		Game
	}
}
