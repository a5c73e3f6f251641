/*
 * Synchronizes the whole client AchievementList in one AchievementListSubmit request. On success
 * the request's items are merged back into the same list as server data, and then
 * AchievementsSynchronized is raised. Achievements reads the list directly, so it shows local
 * SetValue changes even before any synchronization. A failed or cancelled request leaves the list
 * untouched.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Synchronizes the client's AchievementList (AchievementListSubmit). The synchronized
/// achievements are merged back as server data, which stamps LastSynchronizationDate.
/// </summary>
internal sealed class AchievementsController : AuthControllerBase, IAchievementsController
{
	private EventHandler<RequestControllerEventArgs<IAchievementsController>> achievementsSynchronized;

	public AchievementsController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IAchievementsController>> AchievementsSynchronized
	{
		add
		{
			lock (this)
			{
				this.achievementsSynchronized += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.achievementsSynchronized -= value;
			}
		}
	}

	public Achievement[] Achievements
	{
		get
		{
			return this.Client.AchievementList.Achievements;
		}
	}

	public void Synchronize()
	{
		this.StartRequest(new AchievementListSubmit(this.Client.Game, this.Session.User, this.Client.AchievementList, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		AchievementListSubmit submit = request as AchievementListSubmit;
		if (submit != null)
		{
			// The merge runs before the event, so handlers that read Achievements see the merged
			// state.
			this.Client.AchievementList.Merge(this.Session.GetGame(), true, ToArray<Achievement>(submit.GetItems()));
			this.RaiseEvent(this.achievementsSynchronized);
		}
	}
}
