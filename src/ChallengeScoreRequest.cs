using Pridavex.GarneMex.API.Model;

/// <summary>
/// Sends the score that one side of a challenge played (the challenge as Challenge.CreateResponse
/// made it). A challenge not yet on the server is opened with its contender's score; a challenge
/// on the server takes its contestant's score.
/// </summary>
internal sealed class ChallengeScoreRequest : RequestBase
{
	private Game mGame;
	private Challenge mChallenge;
	private Score mScore;

	/// <summary>
	/// The score's user (the session's) plays its side of the challenge (Challenge.CreateResponse).
	/// </summary>
	public ChallengeScoreRequest(Game game, Device device, Challenge challenge, Score score, IGameConnection connection) : base(score.User, device, connection)
	{
		if (game == null)
		{
			throw new System.ArgumentNullException("game");
		}
		if (challenge == null)
		{
			throw new System.ArgumentNullException("challenge");
		}
		mGame = game;
		mScore = score;
		SetChallenge(challenge.CreateResponse(score.User, score));
		SetHttpMethod(StringTable.Get(-1558461590));
	}

	/// <summary>
	/// The score played.
	/// </summary>
	public Score GetScore()
	{
		return mScore;
	}

	/// <summary>
	/// The challenge with the score; after success, the challenge as the server holds it.
	/// </summary>
	public Challenge GetChallenge()
	{
		return mChallenge;
	}

	private void SetChallenge(Challenge value)
	{
		mChallenge = value;
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + mGame.ID + "/challenges" + (GetChallenge().HasId() ? "/" + GetChallenge().ID + "/score" : string.Empty));
	}

	/// <summary>
	/// { challenge: the challenge with its participants, the new score written inline }
	/// </summary>
	protected override void WriteBody(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			writer.WritePropertyName(StringTable.Get(-1558465903));
			GetChallenge().WriteDetails(writer, GetChallenge().Contender, GetDevice(), GetChallenge().Contestant, GetDevice());
		}
	}

	/// <summary>
	/// The reply's challenge, when it carries one, replaces the one sent.
	/// </summary>
	protected override void HandleResponse(IResponse response)
	{
		SetChallenge(ChallengeAcceptAction.ReadChallenge(response, mGame, GetUser(), GetChallenge()));
		SetState(RequestState.FinishedWithSuccess);
	}
}
