using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Pridavex.StandIn;
using Xunit;

public class AchievementTests
{
	private static string T(int id) => StandInServer.Token(id);

	/// <summary>The game's three released awards (game.json), as a JSON award bundle.</summary>
	private static string JsonBundle(string listId = "example-awards", int collectorMinimum = 0)
	{
		// Only "collector" takes collectorMinimum as its minimum value. Example: Award("ten-wins",
		// 10, 2) gives minimum_value 0, counter_range 10, position 2 and a reward of 100 USD.
		string Award(string id, int range, int position) => "{\"id\":\"" + id + "\",\"minimum_value\":" + (id == "collector" ? collectorMinimum : 0) + ",\"counter_range\":" + range
			+ ",\"position\":" + position + ",\"reward\":{\"amount\":100,\"currency\":\"USD\"}}";
		// The bundle has two top-level keys: the list id, and the awards array in the order
		// first-win, ten-wins, collector.
		return "{\"" + T(-1558466161) + "\":\"" + listId + "\",\"" + T(-1558466068) + "\":[" + Award("first-win", 1, 1) + ","
			+ Award("ten-wins", 10, 2) + "," + Award("collector", 3, 3) + "]}";
	}

	/// <summary>The same awards as a property list; "collector" gives no counter range.</summary>
	private static string XmlBundle()
	{
		// E wraps content in an element named by a token, and Key writes the key element that
		// comes before each value.
		string E(int id, string content) => "<" + T(id) + ">" + content + "</" + T(id) + ">";
		string Key(string key) => E(-1558473918, key);
		// Ranges are text such as "0:10". A null range leaves out the counter_range entry, and the
		// theory then expects an achieving value of 0.
		string Award(string id, string range, int position) => E(-1558473781, Key("id") + E(-1558474685, id)
			+ (range != null ? Key("counter_range") + E(-1558474685, range) : "") + Key("position") + E(-1558474617, position.ToString())
			+ Key("reward") + E(-1558473781, Key("amount_dec") + E(-1558474617, "100") + Key("currency") + E(-1558474685, "USD")));
		return "<?xml version=\"1.0\"?>" + E(-1558473812, E(-1558473781, Key(T(-1558466209)) + E(-1558474685, "example-awards")
			+ Key(T(-1558466116)) + E(-1558474739, Award("first-win", "0:1", 1) + Award("ten-wins", "0:10", 2) + Award("collector", null, 3))));
	}

	/// <summary>The checksum file a game ships with its bundle: SHA-1 of the content (no CR) and the salt.</summary>
	private static string Checksum(string content)
	{
		// CR is removed before hashing, so CRLF and LF copies of a bundle get the same checksum.
		// The SHA-1 bytes are written as lowercase hex, two digits per byte.
		byte[] bytes = Encoding.UTF8.GetBytes(content.Replace("\r", "") + AwardList.ChecksumSalt);
		return string.Concat(SHA1.HashData(bytes).Select(b => b.ToString("x2")));
	}

	private static ConfigurationBuilder Builder(string gameId = StandIn.GameId, string secret = StandIn.Secret)
	{
		return new ConfigurationBuilder((string)null, new Version(1, 0), gameId, secret, "USD");
	}

	/// <summary>
	/// A client configured with the bundle and an English localisation, given as strings, or as the
	/// files of a bundle folder beside the program (awards_bundle.content, .sha1 and en.json).
	/// </summary>
	private static PridavexClient Client(string bundle, bool asFiles = false)
	{
		string localization = "{\"first-win\":{\"" + T(-1558464851) + "\":\"First win\"}}";
		if (!asFiles)
		{
			return new PridavexClient(Builder().SetAwardsContent(bundle, Checksum(bundle)).SetAwardsLocalization(true, "en", localization));
		}
		// A fresh folder name for each call keeps two clients from sharing files.
		string folder = "awards-" + Guid.NewGuid().ToString("N");
		string path = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, folder)).FullName;
		try
		{
			File.WriteAllText(Path.Combine(path, "awards_bundle.content"), bundle);
			File.WriteAllText(Path.Combine(path, "awards_bundle.sha1"), Checksum(bundle));
			File.WriteAllText(Path.Combine(path, "en.json"), localization);
			// The folder is deleted in the finally block as soon as the client is built. Tests
			// that read AwardList afterwards therefore pass only if the client reads the bundle
			// files while it is being constructed.
			return new PridavexClient(Builder().SetAwardsBundle(new Uri("/" + folder, UriKind.Relative), "en"));
		}
		finally
		{
			Directory.Delete(path, true);
		}
	}

	private static IAchievementsController Synchronize(PridavexClient client)
	{
		IAchievementsController controller = client.CreateAchievementsController();
		// Run gets a way to hook AchievementsSynchronized and the call that starts
		// synchronisation; the controller is returned so its Error and Achievements can be
		// checked.
		StandIn.Run(controller, set => controller.AchievementsSynchronized += (sender, e) => set(), controller.Synchronize);
		return controller;
	}

	/// <summary>
	/// Both forms AwardList.Create reads: JSON set as content, a property list as a bundle folder,
	/// which leaves "collector" at the default range 0:0.
	/// </summary>
	[Theory]
	[InlineData(false, 3u)]
	[InlineData(true, 0u)]
	public void AwardBundleGivesTheAwardListWithLocalizedNames(bool xml, uint collectorValue)
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = xml ? Client(XmlBundle(), true) : Client(JsonBundle()))
		{
			Assert.Equal("example-awards", client.AwardList.ID);
			Assert.Equal(new[] { "first-win", "ten-wins", "collector" }, client.AwardList.Awards.Select(a => a.ID));
			Assert.Equal(10u, client.AwardList["ten-wins"].AchievingValue);
			Assert.Equal(collectorValue, client.AwardList["collector"].AchievingValue);
			// The bundle amount of 100 is expected to read as a reward value of 1.0, compared to
			// six decimal places.
			Assert.Equal(1.0, client.AwardList["first-win"].Reward.Value, 6);
			Assert.Equal("First win", client.AwardList["first-win"].Title);
			// The localisation names only first-win, so "collector" has no title.
			Assert.Null(client.AwardList["collector"].Title);
		}
	}

	[Fact]
	public void BundleWithWrongChecksumIsRefused()
	{
		using (StandIn standIn = new StandIn())
		{
			// The checksum is taken over the content plus a space, so it does not match the
			// content and construction throws.
			ConfigurationBuilder builder = Builder().SetAwardsContent(JsonBundle(), Checksum(JsonBundle() + " "));
			Assert.Throws<InvalidOperationException>(() => new PridavexClient(builder));
		}
	}

	[Fact]
	public void BundleWhoseAwardsAreNoArrayGivesNoAwards()
	{
		// The awards key holds null instead of an array. The list keeps its id but has no awards,
		// and so no achievements.
		string bundle = "{\"" + T(-1558472257) + "\":\"example-awards\",\"" + T(-1558465728) + "\":1,\"" + T(-1558466068) + "\":null}";
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Client(bundle))
		{
			Assert.Equal("example-awards", client.AwardList.ID);
			Assert.Equal(0, client.AwardList.Count);
			Assert.Empty(client.AchievementList.Achievements);
		}
	}

	[Fact]
	public void UntouchedAchievementStartsAtItsAwardsInitialValue()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Client(JsonBundle(collectorMinimum: 2)))
		{
			// A minimum value of 2 becomes both the award's initial value and the value of an
			// achievement nobody has touched.
			Assert.Equal(2u, client.AwardList["collector"].InitialValue);
			Assert.Equal(2u, client.AchievementList["collector"].Value);
			Assert.False(client.AchievementList["collector"].IsAchieved);
		}
	}

	[Fact]
	public void RecordedProgressIsStoredBetweenStarts()
	{
		using (StandIn standIn = new StandIn())
		{
			using (PridavexClient first = Client(JsonBundle()))
			{
				IAchievementController controller = first.CreateAchievementController();
				// SetValue returns the updated achievement. A value may not go down (4 to 3 throws
				// ArgumentException) or go past the range of 10 (11 throws
				// ArgumentOutOfRangeException).
				Assert.Equal(4u, controller.SetValue("ten-wins", 4).Value);
				Assert.Throws<ArgumentException>(() => controller.SetValue("ten-wins", 3));
				Assert.True(controller.SetAchieved("first-win").IsAchieved);
				Assert.Throws<ArgumentOutOfRangeException>(() => controller.SetValue("ten-wins", 11));
			}
			using (PridavexClient second = Client(JsonBundle()))
			{
				Assert.Equal(4u, second.AchievementList["ten-wins"].Value);
				Assert.True(second.AchievementList["first-win"].IsAchieved);
				// First-win was never submitted, so the second client still marks it as needing a
				// submit.
				Assert.True(second.AchievementList["first-win"].NeedsSubmit);
				Assert.False(second.AchievementList["collector"].IsAchieved);
			}
		}
	}

	[Fact]
	public void SubmitSendsTheAchievementToTheServer()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Client(JsonBundle()))
		{
			StandIn.Authenticate(client, true);
			IAchievementController controller = client.CreateAchievementController();
			controller.SetAchieved("first-win");
			// Run returns null when the submit finished without an error.
			Assert.Null(StandIn.Run(controller, set => controller.AchievementSubmitted += (sender, e) => set(), () => controller.Submit("first-win")));
			Assert.True(controller.Achievement.IsAchieved);
			Assert.False(controller.Achievement.NeedsSubmit);
		}
	}

	[Fact]
	public void SynchronisationSendsOfflineProgressAndMergesTheServers()
	{
		using (StandIn standIn = new StandIn())
		{
			using (PridavexClient first = Client(JsonBundle()))
			{
				IAchievementController controller = first.CreateAchievementController();
				controller.SetAchieved("first-win");
				controller.SetValue("ten-wins", 10);
				StandIn.Authenticate(first, true);
				IAchievementsController synchronized = Synchronize(first);
				Assert.Null(synchronized.Error);
				Assert.False(first.AchievementList.NeedsSynchronization);
				// Achieving an award already achieved and sent is no new change.
				controller.SetAchieved("first-win");
				Assert.False(first.AchievementList.NeedsSynchronization);
			}
			// Local progress is cleared here, so the second client can get the first client's
			// progress only from the server.
			Builder().ClearAchievementsStorage();
			using (PridavexClient second = Client(JsonBundle()))
			{
				Assert.False(second.AchievementList["first-win"].IsAchieved);
				second.CreateAchievementController().SetValue("collector", 2);
				// The date stays at DateTime.MinValue until a synchronisation succeeds.
				Assert.Equal(DateTime.MinValue, second.AchievementList.LastSynchronizationDate);
				IAchievementsController controller = Synchronize(second);
				Assert.Null(controller.Error);
				Assert.NotEqual(DateTime.MinValue, second.AchievementList.LastSynchronizationDate);
				// The merge brings first-win, and ten-wins at 10 of 10, from the server. The local
				// collector value of 2 stays below its range of 3, so collector is not achieved.
				Assert.Equal(new[] { true, true, false }, controller.Achievements.Select(a => a.IsAchieved));
				Assert.Equal(10u, second.AchievementList["ten-wins"].Value);
				Assert.Equal(2u, second.AchievementList["collector"].Value);
			}
		}
	}

	[Fact]
	public void GameWithoutReleasedAwardsSynchronisesWithNoAwards()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = new PridavexClient(Builder("awardless-game", "awardless-secret")))
		{
			StandIn.Authenticate(client, true);
			IAchievementsController controller = Synchronize(client);
			Assert.Null(controller.Error);
			Assert.Empty(controller.Achievements);
			Assert.NotEqual(DateTime.MinValue, client.AchievementList.LastSynchronizationDate);
		}
	}

	[Fact]
	public void SynchronisationFailsWhenTheServerRefusesAnAchievement()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Client(JsonBundle("unreleased-awards")))
		{
			client.CreateAchievementController().SetAchieved("first-win");
			StandIn.Authenticate(client, true);
			IAchievementsController controller = Synchronize(client);
			Assert.Equal(StatusCode.IncompatibleParameters, StandIn.Cause(controller.Error).Status);
			Assert.True(client.AchievementList.NeedsSynchronization);
			Assert.Equal(DateTime.MinValue, client.AchievementList.LastSynchronizationDate);
		}
	}
}
