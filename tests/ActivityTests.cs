/*
 * Checks messages, activity logs and the news feed end to end. Each test builds a StandIn server
 * and a client and usually signs the client in first. Every asynchronous request goes through
 * StandIn.Run, which takes three things: the controller, a hook that subscribes a completion
 * callback to the controller's finished event, and the action that starts the request. A null
 * PridavexError from Run is treated as success throughout. Results are then checked on the
 * controller, and for messages also on the records the server kept.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Pridavex.StandIn;
using Xunit;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Messages, activity logs and the news feed, through the client's controllers against the stand-in.
/// </summary>
public class ActivityTests
{
	/// <summary>Sends a message about a score (one the test makes) to an e-mail address.</summary>
	private static PridavexError SendAboutScore(PridavexClient client, string scoreId, string text)
	{
		IMessageController controller = client.CreateMessageController();
		controller.Message.Target = new Score(scoreId);
		controller.Message.Text = text;
		controller.Message.Add("bob@example.com");
		// The event subscription is passed as a hook rather than made here, so Run can attach its
		// own completion callback before Send starts the request.
		return StandIn.Run(controller, set => controller.MessageSent += (sender, e) => set(), controller.Send);
	}

	private static IActivitiesController Load(PridavexClient client, ActivitiesList list, Range range = null)
	{
		IActivitiesController controller = client.CreateActivitiesController();
		// Without a range the one-argument LoadActivities is used; with a range, the signed-in
		// user and the client's game are passed along with it.
		Action start = range == null
			? () => controller.LoadActivities(list)
			: () => controller.LoadActivities(list, client.Session.User, client.Game, range);
		Assert.Null(StandIn.Run(controller, set => controller.ActivitiesLoaded += (sender, e) => set(), start));
		return controller;
	}

	private static INewsFeedController LoadNews(PridavexClient client)
	{
		INewsFeedController controller = client.CreateNewsFeedController();
		Assert.Null(StandIn.Run(controller, set => controller.NewsFeedLoaded += (sender, e) => set(), controller.LoadNewsFeed));
		return controller;
	}

	[Fact]
	public void MessageReachesServerWithTextAndReceivers()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			Assert.Null(SendAboutScore(client, "score-1", "Beat this!"));

			// Exactly one message must be stored for the game, and its JSON keeps the sender,
			// text, target and receivers.
			JsonObject kept = Assert.Single(standIn.Server.Messages(StandIn.GameId));
			Assert.Equal(client.Session.User.ID, (string)kept["sender"]);
			Assert.Equal("Beat this!", (string)kept["message"]["text"]);
			Assert.Equal("score-1", (string)kept["message"]["target"]["target_id"]);
			// The key of the receiver list and the receiver kind come from StandInServer.Token, so
			// the test matches the names the server side uses without spelling them out.
			JsonNode receiver = Assert.Single(kept["message"][StandInServer.Token(-1558466634)].AsArray());
			Assert.Equal(StandInServer.Token(-1558469192), (string)receiver["receiver"]);
			Assert.Equal("bob@example.com", (string)Assert.Single(receiver["to"].AsArray()));
		}
	}

	[Fact]
	public void GeneralAndGameLogsShowWhatUsersDid()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			IScoreController scores = client.CreateScoreController();
			Assert.Null(StandIn.Run(scores, set => scores.ScoreSubmitted += (sender, e) => set(), () => scores.Submit(scores.CreateScore(42, 0, 0, 0))));

			foreach (ActivitiesList list in new[] { ActivitiesList.General, ActivitiesList.Game })
			{
				// The single submitted score must show up as exactly one activity in both the
				// general and the game log.
				Activity activity = Assert.Single(Load(client, list).Activities);
				Assert.Equal(ActivityTargetType.Score, activity.TargetType);
				Assert.StartsWith("score-", activity.TargetID);
				Assert.Equal(client.Session.User.ID, activity.GetUserID());
				Assert.True(activity.HasValidUserID && activity.HasValidGameID);
				// The activity was made moments earlier, so its date text is expected to read
				// "now".
				Assert.Equal("now", activity.DateAsString);
				Assert.EndsWith("/activities/" + activity.ID + ".small", activity.SmallImageURL);
			}
		}
	}

	[Fact]
	public void EmptyLogsAndRangeOfTheLog()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			// Loaded before anything is sent, so the log is empty and, with nothing left beyond
			// it, not over its limit.
			IActivitiesController empty = Load(client, ActivitiesList.General);
			Assert.Empty(empty.Activities);
			Assert.False(empty.IsOverLimit);

			// Both results are ignored here; these sends only feed the log for the range check
			// below.
			SendAboutScore(client, "score-1", "first");
			SendAboutScore(client, "score-2", "second");
			// The e-mail receiver is no user of the game, so the user has no buddies yet.
			Assert.Empty(Load(client, ActivitiesList.Friends).Activities);
			// With two messages logged, Range(0, 1) returns one entry, "second", the newest one.
			// IsOverLimit is then true because "first" lies beyond the range.
			IActivitiesController first = Load(client, ActivitiesList.General, new Range(0, 1));
			Assert.Equal("second", Assert.Single(first.Activities).Message);
			Assert.True(first.IsOverLimit);
		}
	}

	[Fact]
	public void NewsFeedListsItemsNewestFirst()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			NewsFeedItem[] items = LoadNews(client).NewsFeed;
			// The server's three items are expected newest first: news-3 down to news-1, with only
			// the newest marked sticky.
			Assert.Equal(new[] { "Winter tournament", "New levels", "Season one opens" }, items.Select(item => item.Title));
			Assert.Equal(new[] { "news-3", "news-2", "news-1" }, items.Select(item => item.ID));
			Assert.Equal("https://example.com/news/new-levels", items[1].LinkURL);
			Assert.Equal(new[] { true, false, false }, items.Select(item => item.IsSticky));
			Assert.Equal("https://example.com/news/season-one.png", items[2].ImageURL);
			Assert.Equal("image/png", items[2].ImageMimeType);
			Assert.All(items, item => Assert.False(item.IsRead));
		}
	}

	[Fact]
	public void NewsFeedOfUnknownGameFails()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client("no-such-game"))
		{
			INewsFeedController news = client.CreateNewsFeedController();
			// The client was made for a game the server does not know. The load reports NotFound
			// and leaves NewsFeed null instead of an empty array.
			PridavexError error = StandIn.Run(news, set => news.NewsFeedLoaded += (sender, e) => set(), news.LoadNewsFeed);
			Assert.Equal(StatusCode.NotFound, error.Status);
			Assert.Null(news.NewsFeed);
		}
	}

	[Fact]
	public void ReadStateIsKeptForASecondClientUntilCleared()
	{
		using (StandIn standIn = new StandIn())
		{
			using (PridavexClient first = StandIn.Client())
			{
				INewsFeedController news = LoadNews(first);
				// Marks the middle item read; its IsRead flag changes right away on the loaded
				// item.
				news.MarkAsRead(news.NewsFeed[1]);
				Assert.True(news.NewsFeed[1].IsRead);
			}
			using (PridavexClient second = StandIn.Client())
			{
				// A fresh client for the same game sees the middle item still read, so the read
				// state outlives the first client.
				Assert.Equal(new[] { false, true, false }, LoadNews(second).NewsFeed.Select(item => item.IsRead));
			}
			// Clearing the news storage drops the kept read state, so the third client sees every
			// item unread again.
			new ConfigurationBuilder().ClearNewsStorage();
			using (PridavexClient third = StandIn.Client())
			{
				Assert.All(LoadNews(third).NewsFeed, item => Assert.False(item.IsRead));
			}
		}
	}

	[Fact]
	public void MessageWithoutReceiverOrToUnconnectedNetworkFails()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			IMessageController controller = client.CreateMessageController();
			controller.Message.Target = new Score("score-1");
			controller.Message.Text = "Beat this!";
			// The code refuses a message without receivers before any request is made.
			Assert.Throws<ArgumentException>(() => controller.Send());

			// A social network provider that was never connected is added as the only receiver.
			controller.Message.Add(client.CreateSocialNetworkProvider().GetSocialNetwork(SocialNetwork.Facebook));
			PridavexError error = StandIn.Run(controller, set => controller.MessageSent += (sender, e) => set(), controller.Send);
			Assert.Equal(StatusCode.MessageProviderNotConnected, error.Status);
			// Nothing may reach the server when the provider is not connected.
			Assert.Empty(standIn.Server.Messages(StandIn.GameId));
		}
	}
}
