/*
 * Loads a ranking through a ScoreListRequest, either for a given user and mode or for a given
 * score under the session's user. StartRequest hands the request to the base controller, which
 * later passes the finished request to HandleRequestResult. There the total, offset, score and
 * mode are copied into the fields and RankingLoaded is raised. Any request that is not a
 * ScoreListRequest resets the fields and raises no event.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Ranks a user's best score in a mode, or a given score, within a search list
/// (ScoreListRequest). Rank is the request's total, which for a given score starts at the
/// score's own rank.
/// </summary>
internal sealed class RankingController : AuthControllerBase, IRankingController
{
	private EventHandler<RequestControllerEventArgs<IRankingController>> rankingLoaded;

	private ulong rank = Constants.InvalidRank;

	private ulong offset;

	private Score score;

	private int mode = Constants.InvalidMode;

	public RankingController(PridavexClient client) : base(client)
	{
	}

	/// <summary>
	/// Adding and removing both lock on the instance, so handlers subscribed from different threads
	/// are not lost.
	/// </summary>
	public event EventHandler<RequestControllerEventArgs<IRankingController>> RankingLoaded
	{
		add
		{
			lock (this)
			{
				this.rankingLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.rankingLoaded -= value;
			}
		}
	}

	public ulong Rank
	{
		get
		{
			return this.rank;
		}
	}

	public ulong Offset
	{
		get
		{
			return this.offset;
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

	public void LoadRanking(User user, ScoreSearchList searchList, int mode)
	{
		this.StartRequest(new ScoreListRequest(this.Client.Game, user, searchList, mode, this.Client.GameConnection));
	}

	public void LoadRanking(Score score, ScoreSearchList searchList)
	{
		this.StartRequest(new ScoreListRequest(this.Client.Game, this.Session.User, searchList, score, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		ScoreListRequest rankRequest = request as ScoreListRequest;
		if (rankRequest != null)
		{
			this.rank = rankRequest.GetTotal();
			this.offset = rankRequest.GetOffset();
			this.score = rankRequest.GetScore();
			this.mode = rankRequest.GetMode();
			this.RaiseEvent(this.rankingLoaded);
			return;
		}

		// Back to the same invalid values the fields start with, so a consumer does not read a
		// stale ranking.
		this.rank = Constants.InvalidRank;
		this.offset = 0ul;
		this.score = null;
		this.mode = Constants.InvalidMode;
	}
}
