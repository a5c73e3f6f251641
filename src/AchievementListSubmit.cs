using System;
using System.Collections;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

internal sealed partial class AchievementListSubmit : ControllerRequest
{
	private AchievementList mAchievementList;
	private AwardList mAwardList;
	private Achievement[] mServerAchievements;

	public AchievementListSubmit(Game game, User user, AchievementList achievementList, IGameConnection connection)
		: base(game, user, connection)
	{
		if (achievementList == null)
		{
			throw new ArgumentNullException(StringTable.Get(-1558461797));
		}
		SetAchievementList(achievementList);
		SetRange(Range.Zero);

		// Only achievements flagged NeedsSubmit get their own submit action.
		foreach (Achievement achievement in achievementList.Achievements)
		{
			if (achievement.NeedsSubmit)
			{
				AchievementSubmitAction submitAction = new AchievementSubmitAction(game, user, achievement, connection);
				AddSubtask(submitAction);
				Log.WriteInfo(StringTable.Get(-1558461707) + achievement.Award.ID + StringTable.Get(-1558471006));
			}
		}

		// A list without an id (no award bundle configured) counts as none: the loader reads the
		// game's released awards first.
		AwardListAction awardAction = new AwardListLoader(game, user, achievementList.AwardList.HasId() ? achievementList.AwardList : null, connection);
		// The award list is replaced only after this action finishes successfully.
		awardAction.AddFinishedHandler(new EventHandler<DeviceRequestEventArgs>(OnAwardListFinished));
		AddSubtask(awardAction);
	}

	private void OnAwardListFinished(object sender, DeviceRequestEventArgs args)
	{
		// A failure, or a result without a list, leaves the current award list untouched.
		if (!args.IsSuccess())
		{
			return;
		}
		AwardListAction awardAction = args.GetChangedRequest() as AwardListAction;
		if (awardAction != null && awardAction.GetAwardList() != null)
		{
			Log.WriteInfo(StringTable.Get(-1558461664));
			SetAwardList(awardAction.GetAwardList());
		}
		if (awardAction != null)
		{
			mServerAchievements = awardAction.GetAchievements();
		}
	}

	public AchievementList GetAchievementList()
	{
		return mAchievementList;
	}

	private void SetAchievementList(AchievementList value)
	{
		mAchievementList = value;
	}

	/// <summary>
	/// The award list read back after the submit, or null while none has been read.
	/// </summary>
	public AwardList GetAwardList()
	{
		return mAwardList;
	}

	private void SetAwardList(AwardList value)
	{
		mAwardList = value;
	}

	/// <summary>
	/// The work is done by the child actions, so once they have run the request finishes here
	/// without a call of its own, listing the achievements it submitted with the server's merged in.
	/// </summary>
	protected override RequestStepResult TryFinishEmptyRange()
	{
		SetItems(CreateItemList(null));
		return RequestStepResult.FinishWithSuccess;
	}

	protected override IList CreateItemList(IResponse response)
	{
		Achievement[] local = GetAchievementList().Achievements;
		return new ArrayList(mServerAchievements == null ? local : AchievementList.MergeAchievements(local, mServerAchievements, false));
	}
}
