using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Base of requests that write a user's data for a game (profile, picture, social login). They are
/// sent to the game's user path with the HTTP method set in Method; a reply carrying the user
/// gives the user as the server now has it.
/// </summary>
internal abstract class RequestWriterBase : RequestBase
{
	private readonly Game mGame;
	private User mUpdatedUser;

	protected RequestWriterBase(Game game, User user, IGameConnection connection) : base(user, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");
		if (user == null)
			throw new ArgumentNullException("user");

		mGame = game;
	}

	protected Game Game
	{
		get { return mGame; }
	}

	protected User User
	{
		get { return GetUser(); }
	}

	/// <summary>
	/// The HTTP method the request is sent with.
	/// </summary>
	protected string Method
	{
		get { return GetName(); }
		set { SetHttpMethod(value); }
	}

	/// <summary>
	/// The device the written data belongs to.
	/// </summary>
	protected Device BodyDevice
	{
		get { return GetDevice(); }
		set { SetDevice(value); }
	}

	public Game GetGame()
	{
		return mGame;
	}

	/// <summary>
	/// The user read from the reply, or null when the reply carried none.
	/// </summary>
	public User GetUpdatedUser()
	{
		return mUpdatedUser;
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + mGame.ID + StringTable.Get(-1558461815) + User.ID);
	}

	protected override void HandleResponse(IResponse response)
	{
		IJsonValue body = response.GetBody();
		if (body != null && body.Contains(StringTable.Get(-1558470902)))
		{
			mUpdatedUser = new User(body[StringTable.Get(-1558470902)], User.OwnsCurrentSession);
		}
		SetState(RequestState.FinishedWithSuccess);
	}
}
