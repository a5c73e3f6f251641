/*
 * Prepares an award-list request for a game and user. When no list is passed in, it first runs a
 * GameAwardsRequest and adopts that request's awards once it succeeds. The request path combines
 * table strings with the game and user IDs, and the body is an empty object.
 */
using System;
using Pridavex.GarneMex.API.Model;

internal sealed class AwardListLoader : AwardListAction
{
	public AwardListLoader(Game game, User user, AwardList list, IGameConnection connection) : base(game, user, connection)
	{
		if (game == null)
		{
			throw new ArgumentNullException("game");
		}

		if (!game.IsValid)
		{
			throw new ArgumentOutOfRangeException("game");
		}

		// With no list supplied, SetList waits for the awards request's successful completion.
		if (list == null)
		{
			var awardsRequest = new GameAwardsRequest(game, user, connection);
			awardsRequest.Completed += OnGameAwardsCompleted;
			RunFirst(awardsRequest);
		}
		else
		{
			SetList(list);
		}
	}

	void OnGameAwardsCompleted(object sender, DeviceRequestEventArgs e)
	{
		if (e.HasSucceeded())
		{
			GameAwardsRequest completingAction = (GameAwardsRequest)e.GetCompletingAction();
			// On failure this branch is skipped, leaving the handler attached and no list set.
			completingAction.Completed -= OnGameAwardsCompleted;

			SetList(completingAction.GetAwards());
		}
	}

	protected override void BuildRequestPath()
	{
		string[] parts = new string[5];
		parts[0] = StringTable.Get(-1558461868);
		parts[1] = Game.ID;
		parts[2] = StringTable.Get(-1558461815);
		parts[3] = User.ID;
		parts[4] = StringTable.Get(-1558461778);
		SetPath(string.Concat(parts));
	}

	protected override void WriteRequest(IJsonWriter writer)
	{
		writer.BeginObject();
		writer.WriteEndObject();
	}
}
