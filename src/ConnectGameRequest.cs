/*
 * Represents a connect step that ends through connection events, not through a reply. It sends no
 * body, its response handler does nothing, and the two event handlers set the final state.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

sealed partial class ConnectGameRequest : RequestBase
{
	private Game mGame;

	public ConnectGameRequest(Game game, IGameConnection connection) : base((User)null, (Device)null, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");

		mGame = game;
	}

	/// <summary>
	/// Leaves the game unset, so GetGameId then returns null.
	/// </summary>
	public ConnectGameRequest(IGameConnection connection) : base((User)null, (Device)null, connection)
	{
	}

	public string GetGameId()
	{
		if (mGame == null)
			return null;

		return mGame.ID;
	}

	protected override void Prepare()
	{
	}

	protected override void WriteBody(IJsonWriter writer)
	{
	}

	private void OnConnected(object sender, ConnectionArgs e)
	{
		// Both handlers detach both of themselves, so whichever event fires first ends the request
		// and the other can no longer change its state.
		GetConnection().Connected -= OnConnected;
		GetConnection().ConnectionFailed -= OnConnectionFailed;
		SetState(RequestState.FinishedWithSuccess);
	}

	private void OnConnectionFailed(object sender, ConnectionArgs e)
	{
		GetConnection().Connected -= OnConnected;
		GetConnection().ConnectionFailed -= OnConnectionFailed;
		// The session is invalidated and the error stored before the state changes, so both are in
		// place once the failure state is set.
		GetConnection().GetSession().Invalidate();
		SetError(new ServerError(e.GetError()));
		SetState(RequestState.FinishedWithFailure);
	}

	protected override void HandleResponse(IResponse response)
	{
	}
}
