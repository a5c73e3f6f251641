/*
 * Loads a list of challenges and keeps the last result for callers. Each load starts a
 * ChallengesRequest. HandleRequestResult stores its items and the more-items flag, then raises
 * ChallengesLoaded.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Loads challenge lists (ChallengesRequest): the open challenges or the history, of a user or of
/// the whole game.
/// </summary>
internal sealed class ChallengesController : AuthControllerBase, IChallengesController
{
	private EventHandler<RequestControllerEventArgs<IChallengesController>> challengesLoaded;

	private Challenge[] challenges;

	private bool isOverLimit;

	public ChallengesController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IChallengesController>> ChallengesLoaded
	{
		add
		{
			lock (this)
			{
				this.challengesLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.challengesLoaded -= value;
			}
		}
	}

	public Challenge[] Challenges
	{
		get
		{
			return this.challenges;
		}
	}

	public bool IsOverLimit
	{
		get
		{
			return this.isOverLimit;
		}
	}

	public void LoadChallenges(ChallengesList list)
	{
		// The short form uses the session's user and a range from 0 of
		// Constants.DefaultRangeLength items.
		this.LoadChallenges(list, this.Session.User, new Range(0, Constants.DefaultRangeLength));
	}

	public void LoadChallenges(ChallengesList list, User user, Range range)
	{
		// If the user is null or has no ID, ChallengesRequest asks for the whole game's list.
		this.StartRequest(new ChallengesRequest(this.Client.Game, user, list, range, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		ChallengesRequest challengesRequest = request as ChallengesRequest;
		if (challengesRequest != null)
		{
			this.challenges = ToArray<Challenge>(challengesRequest.GetItems());
			// This is true when the server has more challenges than the requested range returned.
			this.isOverLimit = challengesRequest.HasMoreItems();
			this.RaiseEvent(this.challengesLoaded);
			return;
		}

		// Any other request clears both the list and the flag.
		this.challenges = null;
		this.isOverLimit = false;
	}
}
