using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Authenticates the session: sends the session's device and user credentials, and reads back the
/// session's expiration, client id and token, user, game and balance, which Session.ApplyAuthentication
/// takes over once the request has succeeded. Registration steps (device update, device, connect,
/// licence) run as its children before it.
/// </summary>
internal sealed class AuthenticationData : RequestBase
{
	/// <summary>Path piece after the game id that names the session resource.</summary>
	private const string SessionPath = "/session";

	private Session mSession;
	private TimeSpan mExpiration;
	private string mClientId;
	private string mClientToken;
	private User mUser;
	private GameDescriptor mGame;
	private Money mBalance;

	public AuthenticationData(Game game, Session session, IGameConnection connection) : base(session != null ? session.User : null, session != null ? session.Device : null, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");
		if (session == null)
			throw new ArgumentNullException("session");

		mSession = session;
		// Until a reply says otherwise, the session keeps what it has.
		mExpiration = session.GetExpirationPeriod();
		mGame = session.GetGame();
		mUser = session.User;
		mBalance = session.Balance;
		mClientId = session.GetClientId();
		mClientToken = session.GetClientToken();
		SetHttpMethod(StringTable.Get(-1558461590));
	}

	public TimeSpan GetExpiration()
	{
		return mExpiration;
	}

	public string GetClientId()
	{
		return mClientId;
	}

	public string GetClientToken()
	{
		return mClientToken;
	}

	public new User GetUser()
	{
		return mUser;
	}

	public GameDescriptor GetGame()
	{
		return mGame;
	}

	public Money GetBalance()
	{
		return mBalance;
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + mGame.ID + SessionPath);
	}

	/// <summary>
	/// { device: {..}, user: { id?, login?, email? } }. The stored login and e-mail are sent only
	/// when the session has them, the user id only when the session user has one.
	/// </summary>
	protected override void WriteBody(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			if (mSession.Device != null)
			{
				writer.WritePropertyName(StringTable.Get(-1558467606));
				mSession.Device.SaveTo(writer);
			}
			using (writer.BeginObject(StringTable.Get(-1558470902)))
			{
				if (mSession.User != null && mSession.User.HasId())
				{
					writer.WriteProperty(StringTable.Get(-1558472257), mSession.User.ID);
				}
				if (!string.IsNullOrEmpty(mSession.GetAuthenticationName()))
				{
					writer.WriteProperty(StringTable.Get(-1558469236), mSession.GetAuthenticationName());
				}
				if (!string.IsNullOrEmpty(mSession.GetAuthenticationSecret()))
				{
					writer.WriteProperty(StringTable.Get(-1558469192), mSession.GetAuthenticationSecret());
				}
			}
		}
	}

	/// <summary>
	/// Reads client_id and client_token (both required), expires_in (seconds), the user (required),
	/// and optionally the game and the balance. A reply without client id or user fails the request.
	/// </summary>
	protected override void HandleResponse(IResponse response)
	{
		IJsonValue body = response.GetBody();
		if (body == null || !body.Contains("client_id") || !body.Contains(StringTable.Get(-1558470902)))
		{
			SetError(new PridavexError(StringTable.Get(-1558459182), StatusCode.AuthenticationError, ErrorCode.RegistrationFailed));
			SetState(RequestState.FinishedWithFailure);
			return;
		}

		mClientId = body["client_id"].StringValue;
		mClientToken = body["client_token", (string)null].StringValue;
		if (body.Contains("expires_in"))
		{
			mExpiration = TimeSpan.FromSeconds(body["expires_in"].Int64Value);
		}
		mUser = new User(body[StringTable.Get(-1558470902)], true);
		if (body.Contains("game") && mSession.GetGame() != null)
		{
			mGame = new GameDescriptor(new Game(body["game"]), mSession.GetGame());
		}
		if (body.Contains("balance"))
		{
			mBalance = new Money(body["balance"]);
		}
		SetState(RequestState.FinishedWithSuccess);
	}
}
