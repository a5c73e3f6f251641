namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Defines the different type of game lists :
	/// </summary>
	public enum GamesList
	{
		/// <summary>
		/// The pool of all games of the publisher in current project.
		/// </summary>
		All,

		/// <summary>
		/// Used when working with a user (current user or another user):
		/// The list of all games structure containing the played games of publisher in current project.
		/// </summary>
		UserGames,

		/// <summary>
		/// Used when working with a user (current user or another user):
		/// The list of all games structure containing the played games of the friend of publisher in current project.
		/// </summary>
		FriendsWithTheSameDevice,

		/// <summary>
		/// Featured games for the current device type
		/// </summary>
		FeaturedForMyDevice,

		/// <summary>
		/// Popular games for the current device type.
		/// </summary>
		PopularForMyDevice,

		/// <summary>
		/// New games for the current device type.
		/// </summary>
		NewForMyDevice
	}
}
