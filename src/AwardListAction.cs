using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads a user's award list of a game from the user's awards path. A list given to the
/// constructor (or set later with SetList) is kept until a reply carries a new one. The reply's
/// "achievements" are the user's achievements as the server has them (Achievement.CreateFromData).
/// </summary>
internal class AwardListAction : RequestBase
{
	private readonly Game mGame;
	private AwardList mAwardList;
	private Achievement[] mAchievements;

	public AwardListAction(Game game, User user, IGameConnection connection) : base(user, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");
		if (user == null)
			throw new ArgumentNullException("user");

		mGame = game;
	}

	public AwardListAction(Game game, User user, AwardList list, IGameConnection connection) : this(game, user, connection)
	{
		SetList(list);
	}

	protected Game Game
	{
		get { return mGame; }
	}

	protected User User
	{
		get { return GetUser(); }
	}

	public AwardList GetAwardList()
	{
		return mAwardList;
	}

	/// <summary>
	/// The user's achievements of the award list read from the reply (entries of another list, game
	/// or user left out), or null when the reply listed none.
	/// </summary>
	public Achievement[] GetAchievements()
	{
		return mAchievements;
	}

	protected void SetList(AwardList list)
	{
		mAwardList = list;
	}

	/// <summary>
	/// Runs request before this action (as its child), e.g. to load the game's awards first.
	/// </summary>
	protected void RunFirst(RequestBase request)
	{
		AddSubtask(request);
	}

	protected override void Prepare()
	{
		BuildRequestPath();
	}

	protected virtual void BuildRequestPath()
	{
		SetPath(StringTable.Get(-1558461868) + Game.ID + StringTable.Get(-1558461815) + User.ID + StringTable.Get(-1558461778));
	}

	protected override void WriteBody(IJsonWriter writer)
	{
		WriteRequest(writer);
	}

	protected virtual void WriteRequest(IJsonWriter writer)
	{
		writer.BeginObject();
		writer.WriteEndObject();
	}

	/// <summary>
	/// The award list comes under the same key as in a game's awards reply; a reply without it
	/// keeps the current list.
	/// </summary>
	protected override void HandleResponse(IResponse response)
	{
		IJsonValue body = response.GetBody();
		if (body != null && body.Contains(StringTable.Get(-1558461243)))
		{
			SetList(new AwardList(body[StringTable.Get(-1558461243)]));
		}
		if (body != null && body.Contains("achievements") && GetAwardList() != null)
		{
			List<Achievement> achievements = new List<Achievement>();
			foreach (IJsonValue item in body["achievements"].ArrayItems)
			{
				Achievement achievement = Achievement.CreateFromData(item, GetAwardList(), Game, User);
				if (achievement != null)
				{
					achievements.Add(achievement);
				}
			}
			mAchievements = achievements.ToArray();
		}
		SetState(RequestState.FinishedWithSuccess);
	}
}
