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

	private Score submittingScore;

	private Challenge submittingChallenge;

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
		return new Score((string) null, this.Session.User, 0ul, result, minorResult, mode, level, context);
	}

	public void Submit(Score score)
	{
		if (score == null)
		{
			throw new ArgumentNullException("score");
		}

		this.submittingScore = score;
		this.Client.ScoreSubmitQueue.Enqueue(score);
		// The session's challenge takes the score of a side that has not played it yet; an Opened
		// challenge waits for the other side.
		Challenge challenge = this.Session.Challenge;
		this.submittingChallenge = challenge != null && challenge.State != ChallengeState.Opened ? challenge.CreateResponse(score.User, score) : null;
		if (this.submittingChallenge != null)
		{
			this.StartRequest(new ChallengeScoreRequest(this.Client.Game, this.Session.User, this.Session.Device, this.submittingChallenge, this.Client.GameConnection));
			return;
		}

		ScoreSubmitRequest request = new ScoreSubmitRequest(this.Client.Game, this.Session.Device, score, this.Client.GameConnection);
		request.SetPendingSubmit(true);
		this.StartRequest(request);
	}

	protected override void HandleRequestFailure(RequestBase request, PridavexError error)
	{
		Score submitted = this.submittingScore;
		this.submittingScore = null;
		if (submitted != null)
		{
			this.Client.ScoreSubmitQueue.Remove(submitted);
		}

		ChallengeScoreRequest challengeRequest = request as ChallengeScoreRequest;
		if (challengeRequest != null)
		{
			this.Session.SetChallenge(challengeRequest.GetChallenge(), true);
			this.score = submitted;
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

		// A cancelled submission is dropped; any other failure keeps the score for a later retry.
		if (submitted != null && (error == null || error.Status != StatusCode.RequestCancelled))
		{
			// A challenge already on the server keeps its own side's score.
			if (this.submittingChallenge != null && this.submittingChallenge.HasId())
			{
				this.Client.ScoreList.AddChallengeScore(this.submittingChallenge);
			}
			else
			{
				this.Client.ScoreList.AddScore(submitted);
			}
		}
		this.score = null;
		this.previousScore = null;
	}
}
