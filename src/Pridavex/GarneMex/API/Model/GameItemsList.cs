namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Defines the different game items list :
	/// </summary>
	public enum GameItemsList
	{
		/// <summary>
		/// No list chosen; it is the default value, which a game items request rejects.
		/// </summary>
		Unknown,

		/// <summary>
		/// The list of all local game items stored on the phone.
		/// </summary>
		Local,

		/// <summary>
		/// The list of game items known as coin packs.
		/// </summary>
		CoinPacks,

		/// <summary>
		/// The list of bought downloadable content  for the current game version.
		/// The process is only available to the user connected to the current device id.
		/// </summary>
		DownloadableContent,

		/// <summary>
		/// The list of bought downloadable content  for the current game.
		/// The process is only available to the user connected to the current device id,
		/// Note : it should also list the compatible downloadable content for any previous game version.
		/// </summary>
		DownloadableContentForAllGameVersions
	}
}
