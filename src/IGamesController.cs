using System;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Loads lists of games: all games, a user's games, or the games featured, popular or new for
	/// the session's device.
	/// </summary>
	public interface IGamesController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadGames request succeeds, after Games has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IGamesController>> GamesLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the games loaded by the last request.
		/// </summary>
		Game[] Games
		{
			get;
		}

		/// <summary>
		/// Gets whether the server holds more games than the requested range.
		/// </summary>
		bool IsOverLimit
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the first DefaultRangeLength games of the list, for the session's user.
		/// </summary>
		void LoadGames(GamesList list);

		/// <summary>
		/// Loads the games of the list for the given user within the range.
		/// </summary>
		void LoadGames(GamesList list, User user, Range range);

#endregion
	}
}
