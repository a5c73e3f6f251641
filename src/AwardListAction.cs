using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads a user's award list of a game from the user's awards path. A list given to the
/// constructor (or set later with SetList) is kept until a reply carries a new one.
/// </summary>
internal class AwardListAction : RequestBase
{
	private readonly Game mGame;
	private AwardList mAwardList;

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

	protected void SetList(AwardList list)
	{
		mAwardList = list;
	}

	/// <summary>
	/// Runs request before this action (as its child), e.g. to load the game's awards first.
	/// </summary>
	protected void Start(RequestBase request)
	{
		Remove((ICollectionNode)request);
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
		SetState(RequestState.FinishedWithSuccess);
	}
}
