using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Creates scores of the session's user and submits them (ScoreSubmitRequest), or to the
/// session's challenge while the user's side has not played it (ChallengeScoreRequest). While a
/// submission runs the score waits in the client's ScoreSubmitQueue; a score whose submission
/// fails is added to the client's ScoreList (PridavexClient.FailedScores).
/// </summary>
internal sealed class ScoreController : AuthControllerBase, IScoreController, IScoreProvider
{
	private EventHandler<RequestControllerEventArgs<IScoreController>> scoreSubmitted;

	private Score score;

	private Score previousScore;

	public ScoreController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IScoreController>> ScoreSubmitted
	{
		add
		{
			lock (this)
			{
				this.scoreSubmitted += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.scoreSubmitted -= value;
			}
		}
	}

	public Score Score
	{
		get
		{
			return this.score;
		}
	}

	public Score PreviousScore
	{
		get
		{
			return this.previousScore;
		}
	}

	public Score CreateScore(double result, double minorResult, int mode, int level)
	{
		return this.CreateScore(result, minorResult, mode, level, null);
	}

	public Score CreateScore(TimeSpan result, double minorResult, int mode, int level)
	{
		return this.CreateScore(result.TotalSeconds, minorResult, mode, level, null);
	}

	public Score CreateScore(double result, TimeSpan minorResult, int mode, int level)
	{
		return this.CreateScore(result, minorResult.TotalSeconds, mode, level, null);
	}

	public Score CreateScore(double result, double minorResult, int mode, int level, Context context)
	{
		return new Score(null, this.Session.User, 0ul, result, minorResult, mode, level, context);
	}

	public void Submit(Score score)
	{
		if (score == null)
		{
			throw new ArgumentNullException("score");
		}

		// The session's challenge takes the score of a side that has not played it yet; an Opened
		// challenge waits for the other side.
		Challenge challenge = this.Session.Challenge;
		RequestBase request = challenge != null && challenge.State != ChallengeState.Opened
			? new ChallengeScoreRequest(this.Client.Game, this.Session.Device, challenge, score, this.Client.GameConnection)
			: (RequestBase) new ScoreSubmitRequest(this.Client.Game, this.Session.Device, score, this.Client.GameConnection);
		(request as ScoreSubmitRequest)?.SetPendingSubmit(true);
		this.Client.ScoreSubmitQueue.Enqueue(score);
		// Attached before the controller's own handler, so a failed score is kept before
		// RequestFailed is raised; each submission keeps its own score however many run at once.
		request.AddCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnSubmitFinished));
		this.StartRequest(request);
	}

	/// <summary>
	/// The end of one submission: its score leaves the queue, and a score whose submission failed
	/// is added to FailedScores; a cancelled submission is dropped.
	/// </summary>
	private void OnSubmitFinished(object sender, CollectionEventArgs args)
	{
		RequestBase request = args.GetRequest() as RequestBase;
		ChallengeScoreRequest challengeRequest = request as ChallengeScoreRequest;
		Score score = challengeRequest != null ? challengeRequest.GetScore() : (request as ScoreSubmitRequest)?.GetScore();
		if (!args.IsFinished() || score == null || !this.Client.ScoreSubmitQueue.Remove(score))
		{
			return;
		}

		PridavexError error = request.GetError();
		if (request.GetState() != RequestState.FinishedWithSuccess && (error == null || error.Status != StatusCode.RequestCancelled))
		{
			// A challenge already on the server keeps its own side's score.
			if (challengeRequest != null && challengeRequest.GetChallenge().HasId())
			{
				this.Client.ScoreList.AddChallengeScore(challengeRequest.GetChallenge());
			}
			else
			{
				this.Client.ScoreList.AddScore(score);
			}
		}
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		ChallengeScoreRequest challengeRequest = request as ChallengeScoreRequest;
		if (challengeRequest != null)
		{
			this.Session.SetChallenge(challengeRequest.GetChallenge(), true);
			this.score = challengeRequest.GetScore();
			this.previousScore = null;
			this.RaiseEvent(this.scoreSubmitted);
			return;
		}

		ScoreSubmitRequest submitRequest = request as ScoreSubmitRequest;
		if (submitRequest != null)
		{
			submitRequest.SetPendingSubmit(false);
			this.score = submitRequest.GetScore();
			this.previousScore = submitRequest.GetPreviousScore();
			this.RaiseEvent(this.scoreSubmitted);
			return;
		}

		this.score = null;
		this.previousScore = null;
	}
}
