/*
 * Loads one game record and keeps it for callers. A GameRequest is started, and
 * HandleRequestResult takes its first item and raises GameLoaded.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads the record of one game (GameRequest); by default the session's game.
/// </summary>
internal sealed class ClientGameController : AuthControllerBase, IGameController
{
	private EventHandler<RequestControllerEventArgs<IGameController>> gameLoaded;

	private Game game;

	public ClientGameController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IGameController>> GameLoaded
	{
		add
		{
			lock (this)
			{
				this.gameLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.gameLoaded -= value;
			}
		}
	}

	public Game Game
	{
		get
		{
			return this.game;
		}
	}

	public void LoadGame()
	{
		// With no argument, the client's current game is loaded.
		this.LoadGame(this.Client.Game);
	}

	public void LoadGame(Game game)
	{
		if (game == null)
		{
			throw new ArgumentNullException("game");
		}

		this.StartRequest(new GameRequest(game, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		GameRequest gameRequest = request as GameRequest;
		if (gameRequest != null)
		{
			Game[] games = ToArray<Game>(gameRequest.GetItems());
			// Only the first item is kept. An empty result stores null, but GameLoaded is still
			// raised.
			this.game = games.Length > 0 ? games[0] : null;
			this.RaiseEvent(this.gameLoaded);
			return;
		}

		// Any other request clears the stored game.
		this.game = null;
	}
}
