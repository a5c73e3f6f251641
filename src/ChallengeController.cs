/*
 * Lets the session's user propose a challenge or accept one, and keeps the latest challenge for
 * callers. CreateChallenge builds the challenge locally and hands it to the session at once, with
 * no request. AcceptChallenge starts a ChallengeAcceptAction. HandleRequestResult then stores the
 * server's challenge, gives it to the session and raises ChallengeAccepted. Stakes and Currency
 * are read from the session through its IStakeProvider side.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Creates challenges of the session's user and accepts challenges (ChallengeAcceptAction). An
/// accepted challenge becomes the session's challenge, which adjusts the balance by the stake.
/// The stakes come from the session.
/// </summary>
internal sealed class ChallengeController : AuthControllerBase, IChallengeController, IStakeProvider
{
	/// <summary>
	/// Handlers are added and removed under a lock on this controller.
	/// </summary>
	private EventHandler<RequestControllerEventArgs<IChallengeController>> challengeAccepted;

	private Challenge challenge;

	public ChallengeController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IChallengeController>> ChallengeAccepted
	{
		add
		{
			lock (this)
			{
				this.challengeAccepted += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.challengeAccepted -= value;
			}
		}
	}

	public Challenge Challenge
	{
		get
		{
			return this.challenge;
		}
	}

	public Money[] Stakes
	{
		get
		{
			return ((IStakeProvider) this.Session).Stakes;
		}
	}

	public string Currency
	{
		get
		{
			return ((IStakeProvider) this.Session).Currency;
		}
	}

	public Money CreateStake(double value)
	{
		return ((IStakeProvider) this.Session).CreateStake(value);
	}

	public Challenge CreateChallenge(Money stake, User contestant, int mode, int level)
	{
		if (stake == null)
		{
			throw new ArgumentNullException("stake");
		}

		// The first argument is null, so the challenge is only built here and nothing goes to the
		// server. The session gets it with false, where an accepted challenge passes true.
		this.challenge = new Challenge(null, this.Client.Game, mode, level, this.Session.User, contestant, stake, null, null);
		this.Session.SetChallenge(this.challenge, false);
		return this.challenge;
	}

	public void AcceptChallenge(Challenge challenge)
	{
		if (challenge == null)
		{
			throw new ArgumentNullException("challenge");
		}

		// The stored Challenge stays as it was until the action's result is handled.
		this.StartRequest(new ChallengeAcceptAction(this.Client.Game, this.Session.User, this.Session.Device, challenge, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		ChallengeAcceptAction acceptAction = request as ChallengeAcceptAction;
		if (acceptAction != null)
		{
			// The stored challenge and the session are updated before the event, so
			// ChallengeAccepted handlers already read the accepted challenge.
			this.challenge = acceptAction.GetChallenge();
			this.Session.SetChallenge(this.challenge, true);
			this.RaiseEvent(this.challengeAccepted);
			return;
		}

		// Any other request leaves no challenge.
		this.challenge = null;
	}
}
