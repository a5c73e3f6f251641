using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Base of requests that read one result for a game. Completed is raised once the request has
/// finished, whatever the outcome.
/// </summary>
internal abstract class ServerRequest : RequestBase
{
	private readonly Game mGame;
	private readonly bool mHasBody;

	public event EventHandler<DeviceRequestEventArgs> Completed;

	/// <summary>
	/// hasBody false sends no request body.
	/// </summary>
	protected ServerRequest(Game game, User user, bool hasBody, IGameConnection connection) : base(user, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");
		if (!game.HasId())
			throw new ArgumentOutOfRangeException("game");

		mGame = game;
		mHasBody = hasBody;
		AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnStateChanged));
	}

	public Game GetGame()
	{
		return mGame;
	}

	public bool HasBody()
	{
		return mHasBody;
	}

	private void OnStateChanged(object sender, DeviceRequestEventArgs args)
	{
		if (args.IsFinished())
		{
			EventHandler<DeviceRequestEventArgs> handler = Completed;
			if (handler != null)
			{
				handler(this, args);
			}
		}
	}

	/// <summary>
	/// Ends the request in the given state.
	/// </summary>
	protected void Exit(RequestState state)
	{
		SetState(state);
	}

	protected override void WriteBody(IJsonWriter writer)
	{
		if (HasBody())
		{
			writer.BeginObject();
			writer.WriteEndObject();
		}
	}

	protected override void HandleResponse(IResponse response)
	{
		ParseAwards(response);
	}

	/// <summary>
	/// Reads the result and ends the request (through Exit).
	/// </summary>
	protected abstract void ParseAwards(IResponse response);
}
