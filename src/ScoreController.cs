using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Creates scores of the session's user and submits them (ScoreSubmitRequest). While a
/// submission runs the score waits in the client's ScoreSubmitQueue; a score whose submission
/// fails is added to the client's ScoreList (PridavexClient.FailedScores).
/// </summary>
internal sealed class ScoreController : AuthControllerBase, IScoreController, IScoreProvider
{
	private EventHandler<RequestControllerEventArgs<IScoreController>> scoreSubmitted;

	private Score score;

	private Score previousScore;

	private Score submittingScore;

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

		ScoreSubmitRequest request = new ScoreSubmitRequest(this.Client.Game, this.Session.Device, score, this.Client.GameConnection);
		request.SetPendingSubmit(true);
		this.submittingScore = score;
		this.Client.ScoreSubmitQueue.Enqueue(score);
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
			this.Client.ScoreList.AddScore(submitted);
		}
		this.score = null;
		this.previousScore = null;
	}
}
