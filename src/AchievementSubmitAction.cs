using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Submits one achievement of a user to the user's awards path. The reply's achievement (same
/// keys as the local achievement state) gives the achievement as the server has it.
/// </summary>
internal sealed class AchievementSubmitAction : RequestBase
{
	private readonly Game mGame;
	private Achievement mAchievement;

	public AchievementSubmitAction(Game game, User user, Achievement achievement, IGameConnection connection) : base(user, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");
		if (user == null)
			throw new ArgumentNullException("user");
		if (achievement == null)
			throw new ArgumentNullException("achievement");

		mGame = game;
		mAchievement = achievement;
		SetHttpMethod(StringTable.Get(-1558461590));
	}

	/// <summary>
	/// The submitted achievement; after success, the one read from the reply when it had one.
	/// </summary>
	public Achievement GetAchievement()
	{
		return mAchievement;
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + mGame.ID + StringTable.Get(-1558461815) + GetUser().ID + StringTable.Get(-1558461778));
	}

	/// <summary>
	/// { "achievement": { achievement_id, achieving_award_alias, counter_range, counter_value,
	/// user_id, achieved_at? } }
	/// </summary>
	protected override void WriteBody(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			writer.WritePropertyName("achievement");
			mAchievement.WriteState(writer, GetUser(), false);
		}
	}

	protected override void HandleResponse(IResponse response)
	{
		IJsonValue body = response.GetBody();
		if (body != null && body.Contains("achievement"))
		{
			mAchievement = new Achievement(mAchievement, body["achievement"]);
		}
		SetState(RequestState.FinishedWithSuccess);
	}
}
