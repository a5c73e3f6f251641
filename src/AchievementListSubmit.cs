using System;
using Pridavex.GarneMex.API.Model;

internal sealed partial class AchievementListSubmit : ControllerRequest
{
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
				Remove(submitAction);
				Log.WriteInfo(StringTable.Get(-1558461707) + achievement.Award.ID + StringTable.Get(-1558471006));
			}
		}

		AwardListAction awardAction = new AwardListAction(game, user, achievementList.AwardList, connection);
		// The award list is replaced only after this action finishes successfully.
		awardAction.AddFinishedHandler(new EventHandler<DeviceRequestEventArgs>(OnAwardListFinished));
		Remove(awardAction);
	}

	private void OnAwardListFinished(object sender, DeviceRequestEventArgs args)
	{
		// A failure, or a result without a list, leaves the current award list untouched.
		if (!args.IsSuccess())
		{
			return;
		}
		AwardListAction awardAction = args.Error() as AwardListAction;
		if (awardAction != null && awardAction.GetAwardList() != null)
		{
			Log.WriteInfo(StringTable.Get(-1558461664));
			SetAwardList(awardAction.GetAwardList());
		}
	}
}
