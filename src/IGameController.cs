using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for games that are used with the session: loads one game's record, by default
	/// the session's game (PridavexClient.Game).
	/// </summary>
	public interface IGameController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when a LoadGame request succeeds, after Game has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IGameController>> GameLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the game loaded by the last request.
		/// </summary>
		Game Game
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the record of the session's game.
		/// </summary>
		void LoadGame();

		/// <summary>
		/// Loads the record of the given game.
		/// </summary>
		void LoadGame(Game game);

#endregion
	}
}
