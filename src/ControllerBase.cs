/*
 * Starts a RangeScoreRequest for a search list, mode, optional score and range, and takes back the
 * scores, range and more-items flag when it finishes. A new request goes through the private
 * LoadScores and StartRequest. HandleRequestResult first applies the result, then raises
 * ScoresLoaded. Paging reuses the search list, mode and score held in the fields, and those are
 * set only through SetSearchList, SetScore and SetMode, not by LoadScores.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Base of the leaderboard controller: loads the scores of a search list and mode within a range
/// (RangeScoreRequest), pages through the ranges, and hands out the session's search lists.
/// ApplyScoreSearchResult takes the generic list result (scores, range, more items); a subclass
/// adds the request's own results after calling it. A null request resets all results.
/// </summary>
internal abstract class ControllerBase : AuthControllerBase, IRequestListController, IRequestPageableListController, IScoresController, IScoreSearchListProvider
{
	/// <summary>
	/// Subscriptions are added and removed under a lock on this instance, so concurrent callers do
	/// not lose each other's handlers.
	/// </summary>
	private EventHandler<RequestControllerEventArgs<IScoresController>> scoresLoaded;

	private Score[] scores;

	private ScoreSearchList searchList;

	private Score score;

	/// <summary>
	/// Stays Constants.InvalidMode until a subclass calls SetMode.
	/// </summary>
	private int mode = Constants.InvalidMode;

	private Range range = Range.Zero;

	private bool hasMoreItems;

	protected ControllerBase(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IScoresController>> ScoresLoaded
	{
		add
		{
			lock (this)
			{
				this.scoresLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.scoresLoaded -= value;
			}
		}
	}

	public Score[] Scores
	{
		get
		{
			return this.scores;
		}
	}

	public int Count
	{
		get
		{
			// Before any result, or after a reset, there is no array and the count is 0.
			return this.scores != null ? this.scores.Length : 0;
		}
	}

	public ScoreSearchList SearchList
	{
		get
		{
			return this.searchList;
		}
	}

	public Score Score
	{
		get
		{
			return this.score;
		}
	}

	public int Mode
	{
		get
		{
			return this.mode;
		}
	}

	public Range Range
	{
		get
		{
			return this.range;
		}
	}

	public bool HasPreviousRange
	{
		get
		{
			// A previous page exists once the loaded range starts past the first entry.
			return this.range.Location > 0;
		}
	}

	public bool HasNextRange
	{
		get
		{
			// Comes only from the more-items flag of the last applied result, not from the range
			// itself.
			return this.hasMoreItems;
		}
	}

	protected void SetSearchList(ScoreSearchList value)
	{
		this.searchList = value;
	}

	protected void SetScore(Score value)
	{
		this.score = value;
	}

	protected void SetMode(int value)
	{
		this.mode = value;
	}

	public void LoadScores(ScoreSearchList searchList, int mode, Range range)
	{
		this.LoadScores(searchList, mode, null, range);
	}

	public void LoadScores(ScoreSearchList searchList, Score score, Range range)
	{
		// The score supplies the mode, so it cannot be null here.
		if (score == null)
		{
			throw new ArgumentNullException("score");
		}

		this.LoadScores(searchList, score.Mode, score, range);
	}

	/// <summary>
	/// The mode is sent as the request's mode; the score, when given, is placed at its
	/// rank among the loaded scores.
	/// </summary>
	private void LoadScores(ScoreSearchList searchList, int mode, Score score, Range range)
	{
		if (searchList == null)
		{
			throw new ArgumentNullException("searchList");
		}
		if (range == null)
		{
			throw new ArgumentNullException("range");
		}

		// A fresh request is built for each load, so one load keeps none of another's settings.
		RangeScoreRequest request = new RangeScoreRequest(this.Client.Game, this.Session.User, this.Client.GameConnection);
		request.SetMode(mode);
		request.SetScore(score);
		request.SetRange(range);
		request.SetSearchList(searchList);
		this.StartRequest(request);
	}

	public void LoadPreviousRange()
	{
		if (!this.HasPreviousRange)
		{
			// Fails without starting a request, so ScoresLoaded is not raised and the current
			// scores stay.
			this.FailPaging(StatusCode.NoPreviousRange);
			return;
		}

		// Steps back one range length, clamped at 0. For example, Location 25 with Length 10 gives
		// Location 15, while Location 5 with Length 10 gives 0, so that page overlaps the current
		// one.
		this.LoadScores(this.searchList, this.mode, this.score, new Range(Math.Max(0L, this.range.Location - this.range.Length), this.range.Length));
	}

	public void LoadNextRange()
	{
		if (!this.HasNextRange)
		{
			this.FailPaging(StatusCode.NoNextRange);
			return;
		}

		// Steps forward one range length, for example Location 20 with Length 10 gives Location
		// 30.
		this.LoadScores(this.searchList, this.mode, this.score, new Range(this.range.Location + this.range.Length, this.range.Length));
	}

	private void FailPaging(StatusCode status)
	{
		this.SetError(new PridavexError(String.Empty, status));
		this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
	}

	protected sealed override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		// The result is applied before the event, so handlers read the new Scores and Range. A
		// null request only resets and raises nothing.
		this.ApplyScoreSearchResult(request, error);
		if (request != null)
		{
			this.RaiseEvent(this.scoresLoaded);
		}
	}

	/// <summary>
	/// Takes the scores, range and more-items flag of a finished list request; null resets them.
	/// </summary>
	protected virtual void ApplyScoreSearchResult(RequestBase request, PridavexError error)
	{
		// Any request that is not a ControllerRequest, including null, takes the reset branch.
		ControllerRequest listRequest = request as ControllerRequest;
		if (listRequest != null)
		{
			this.scores = ToArray<Score>(listRequest.GetItems());
			// A result without a range falls back to Range.Zero.
			this.range = listRequest.GetRange() ?? Range.Zero;
			this.hasMoreItems = listRequest.HasMoreItems();
		}
		else
		{
			this.scores = null;
			this.range = Range.Zero;
			this.hasMoreItems = false;
		}
	}

	ScoreSearchList[] IScoreSearchListProvider.ScoreSearchLists
	{
		get
		{
			// This member and the ones below forward to the session. The cast throws if the
			// session does not implement IScoreSearchListProvider.
			return ((IScoreSearchListProvider) this.Session).ScoreSearchLists;
		}
	}

	ScoreSearchList IScoreSearchListProvider.GlobalSearchList
	{
		get
		{
			return ((IScoreSearchListProvider) this.Session).GlobalSearchList;
		}
	}

	ScoreSearchList IScoreSearchListProvider.Last24hTimeSearchList
	{
		get
		{
			return ((IScoreSearchListProvider) this.Session).Last24hTimeSearchList;
		}
	}

	ScoreSearchList IScoreSearchListProvider.FriendsSearchList
	{
		get
		{
			return ((IScoreSearchListProvider) this.Session).FriendsSearchList;
		}
	}

	ScoreSearchList IScoreSearchListProvider.NationalitySearchList
	{
		get
		{
			return ((IScoreSearchListProvider) this.Session).NationalitySearchList;
		}
	}

	ScoreSearchList IScoreSearchListProvider.CreateScoreSearchList(ScoreSearchListTimeScope timeScope)
	{
		return ((IScoreSearchListProvider) this.Session).CreateScoreSearchList(timeScope);
	}

	ScoreSearchList IScoreSearchListProvider.CreateScoreSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope, ScoreSearchListSocialScope socialScope)
	{
		return ((IScoreSearchListProvider) this.Session).CreateScoreSearchList(timeScope, countryScope, socialScope);
	}
}
