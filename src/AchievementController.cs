/*
 * Sets one achievement's value in the client's AchievementList and submits an achievement to the
 * server through an AchievementSubmitAction, which the base class queues. SetAchieved is SetValue
 * with the award's achieving value. Both look the id up first, so a null or unknown id throws
 * before anything is merged or sent. On success HandleRequestResult keeps the action's achievement
 * (the reply's version when the reply carried one) and raises AchievementSubmitted. On failure it
 * gets null and leaves Achievement as it was.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Changes one achievement of the client's AchievementList, which stores every change on the
/// device, and submits it (AchievementSubmitAction).
/// </summary>
internal sealed class AchievementController : AuthControllerBase, IAchievementController
{
	private EventHandler<RequestControllerEventArgs<IAchievementController>> achievementSubmitted;

	private Achievement achievement;

	public AchievementController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IAchievementController>> AchievementSubmitted
	{
		add
		{
			lock (this)
			{
				this.achievementSubmitted += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.achievementSubmitted -= value;
			}
		}
	}

	public Achievement Achievement
	{
		get
		{
			return this.achievement;
		}
	}

	public Achievement SetValue(string awardId, uint value)
	{
		// The new value is applied to a copy of the list's current entry.
		Achievement updated = new Achievement(this.GetAchievement(awardId), value);
		// The false flag merges this as a local change; synchronization merges with true.
		this.Client.AchievementList.Merge(this.Session.GetGame(), false, new Achievement[] { updated });
		// Reads the entry back from the list so the caller gets the merged result, not the copy
		// built above.
		this.achievement = this.Client.AchievementList.GetAchievement(awardId);
		return this.achievement;
	}

	public Achievement SetAchieved(string awardId)
	{
		return this.SetValue(awardId, this.GetAchievement(awardId).Award.AchievingValue);
	}

	public void Submit(string awardId)
	{
		// Sends the list's current entry for the id, so a SetValue made just before is included.
		this.StartRequest(new AchievementSubmitAction(this.Client.Game, this.Session.User, this.GetAchievement(awardId), this.Client.GameConnection));
	}

	private Achievement GetAchievement(string awardId)
	{
		if (awardId == null)
		{
			throw new ArgumentNullException("awardId");
		}

		Achievement current = this.Client.AchievementList.GetAchievement(awardId);
		if (current == null)
		{
			throw new ArgumentOutOfRangeException("awardId");
		}
		return current;
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		AchievementSubmitAction submitAction = request as AchievementSubmitAction;
		if (submitAction != null)
		{
			// Replaces whatever SetValue stored with the server's view of the achievement.
			this.achievement = submitAction.GetAchievement();
			this.RaiseEvent(this.achievementSubmitted);
		}
	}
}
