namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for the game used with the session. This version of the library has no request that loads a single game, so the controller offers only the common request-controller surface; the session's game is PridavexClient.Game.
	/// </summary>
	public interface IGameController : IRequestController
	{
	}
}
