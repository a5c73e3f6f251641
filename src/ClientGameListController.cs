/*
 * Loads a list of games and keeps the last result for callers. Each load starts a
 * UserGamesRequest. HandleRequestResult stores its items and the more-items flag, then raises
 * GamesLoaded.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Loads game lists (UserGamesRequest). The device lists use the session's device.
/// </summary>
internal sealed class ClientGameListController : AuthControllerBase, IGamesController
{
	private EventHandler<RequestControllerEventArgs<IGamesController>> gamesLoaded;

	private Game[] games;

	private bool isOverLimit;

	public ClientGameListController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IGamesController>> GamesLoaded
	{
		add
		{
			lock (this)
			{
				this.gamesLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.gamesLoaded -= value;
			}
		}
	}

	public Game[] Games
	{
		get
		{
			return this.games;
		}
	}

	public bool IsOverLimit
	{
		get
		{
			return this.isOverLimit;
		}
	}

	public void LoadGames(GamesList list)
	{
		// The short form uses the session's user and a range from 0 of
		// Constants.DefaultRangeLength items.
		this.LoadGames(list, this.Session.User, new Range(0, Constants.DefaultRangeLength));
	}

	public void LoadGames(GamesList list, User user, Range range)
	{
		// The request is built from the user, list kind and range only; the client's game is not
		// passed.
		this.StartRequest(new UserGamesRequest(user, list, range, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		UserGamesRequest gamesRequest = request as UserGamesRequest;
		if (gamesRequest != null)
		{
			this.games = ToArray<Game>(gamesRequest.GetItems());
			// This is true when the server has more games than the requested range returned.
			this.isOverLimit = gamesRequest.HasMoreItems();
			this.RaiseEvent(this.gamesLoaded);
			return;
		}

		// Any other request clears both the list and the flag.
		this.games = null;
		this.isOverLimit = false;
	}
}
