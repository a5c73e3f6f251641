using Pridavex.GarneMex.API.Model;

internal sealed class ChallengeAcceptAction : RequestBase
{
	private Game mGame;
	private Challenge mChallenge;

	/// <summary>
	/// The session user (with its device) accepts the challenge in the game.
	/// </summary>
	public ChallengeAcceptAction(Game game, User user, Device device, Challenge challenge, IGameConnection connection) : base(user, device, connection)
	{
		if (game == null)
		{
			throw new System.ArgumentNullException("game");
		}
		mGame = game;
		SetChallenge(challenge);
		SetHttpMethod(StringTable.Get(-1558458748));
	}

	/// <summary>
	/// The challenge to accept; after success, the accepted challenge.
	/// </summary>
	public Challenge GetChallenge()
	{
		return mChallenge;
	}

	private void SetChallenge(Challenge value)
	{
		mChallenge = value;
	}

	protected override RequestStepResult ExecuteChallengeAccept()
	{
		if (GetDevice() == null || !GetDevice().HasId())
		{
			return RequestStepResult.FinishWithFailure;
		}
		if (GetChallenge() == null)
		{
			return RequestStepResult.FinishWithFailure;
		}

		// A challenge that exists only locally (not persisted, Created, with no contender score)
		// is accepted on the client without a server call, and only by its own contender.
		if (!GetChallenge().HasId() && GetChallenge().State == ChallengeState.Created && GetChallenge().ContenderScore == null)
		{
			if (GetChallenge().Contender != null && GetChallenge().Contender.OwnsCurrentSession)
			{
				Log.WriteInfo(StringTable.Get(-1558462227));
				SetChallenge(new Challenge(GetChallenge(), GetUser(), null, null, null));
				return RequestStepResult.FinishWithSuccess;
			}
			Log.WriteInfo(StringTable.Get(-1558462198));
			return RequestStepResult.FinishWithFailure;
		}

		return base.ExecuteChallengeAccept();
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + mGame.ID + "/challenges/" + GetChallenge().ID + "/accept");
	}

	/// <summary>
	/// { challenge: the challenge with the session user (and device) as contestant }
	/// </summary>
	protected override void WriteBody(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			writer.WritePropertyName(StringTable.Get(-1558465903));
			GetChallenge().WriteDetails(writer, GetChallenge().Contender, null, GetUser(), GetDevice());
		}
	}

	/// <summary>
	/// The reply's challenge, when it carries one, replaces the one sent; else the sent one is
	/// answered by the session user (Accepted).
	/// </summary>
	protected override void HandleResponse(IResponse response)
	{
		SetChallenge(ReadChallenge(response, mGame, GetUser(), GetChallenge().CreateAnswer(GetUser(), false)));
		SetState(RequestState.FinishedWithSuccess);
	}

	/// <summary>
	/// The reply's challenge, with the session's user in its own place, or the one sent when the
	/// reply carries none.
	/// </summary>
	internal static Challenge ReadChallenge(IResponse response, Game game, User user, Challenge sent)
	{
		IJsonValue body = response.GetBody();
		return body != null && body.Contains(StringTable.Get(-1558465903)) ? new Challenge(body[StringTable.Get(-1558465903)], game, user) : sent;
	}
}
