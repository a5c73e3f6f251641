/*
 * Exercises the client's game and catalogue controllers against a StandIn server. Each test opens
 * a StandIn and an authenticated client, then drives one asynchronous controller call through
 * StandIn.Run. Run is given a hook that ties the controller's completion event to a setter, and
 * the call that starts the work. The helpers Games, Items, Item, Ids and Verify wrap that pattern
 * and hand back ids or the finished controller, so tests can assert on Error or on the loaded
 * data. Purchases are recorded directly on the StandIn server between calls, so the next request
 * sees the item as owned. A downloaded item is expected to land in the client's stored item list
 * and to be found again by a second client over the same storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;
using Range = Pridavex.GarneMex.API.Model.Range;

public class GameTests
{
	/// <summary>
	/// Bounds the poll of the stored item list after a download, because the list may not yet hold
	/// the item when the download event is seen.
	/// </summary>
	private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

	/// <summary>
	/// GameTests and PaymentTests both start from this, so their requests run under a signed-in
	/// session user.
	/// </summary>
	public static PridavexClient Authenticated()
	{
		PridavexClient client = StandIn.Client();
		StandIn.Authenticate(client, true);
		return client;
	}

	/// <summary>
	/// Asserts no error and returns ids in the server's order; overLimit copies IsOverLimit, which
	/// the paging test reads as "more games remain past this range".
	/// </summary>
	private static string[] Games(PridavexClient client, GamesList list, Range range, out bool overLimit)
	{
		IGamesController controller = client.CreateGamesController();
		StandIn.Run(controller, set => controller.GamesLoaded += (s, e) => set(), () => controller.LoadGames(list, client.Session.User, range));
		Assert.Null(controller.Error);
		overLimit = controller.IsOverLimit;
		return controller.Games.Select(game => game.ID).ToArray();
	}

	/// <summary>
	/// Returns the controller itself rather than ids, so callers can check Error, read typed items
	/// such as CoinPack, or pass it on to Ids.
	/// </summary>
	public static IGameItemsController Items(PridavexClient client, GameItemsList list, string[] tags, TagSearchOperator op, string keyword = null)
	{
		IGameItemsController controller = client.CreateGameItemsController();
		StandIn.Run(controller, set => controller.GameItemsLoaded += (s, e) => set(), () => controller.LoadGameItems(list, tags, op, keyword));
		return controller;
	}

	/// <summary>
	/// Searches the all-versions list with no tags; Single throws when the id is absent or
	/// repeated, which fails the calling test.
	/// </summary>
	public static GameItem Item(PridavexClient client, string id)
	{
		return Items(client, GameItemsList.DownloadableContentForAllGameVersions, new string[0], TagSearchOperator.RequiresAll).GameItems.Single(item => item.ID == id);
	}

	/// <summary>
	/// Sorting makes the comparisons independent of the order the server sends items in.
	/// </summary>
	private static string[] Ids(IGameItemsController controller)
	{
		Assert.Null(controller.Error);
		return controller.GameItems.Select(item => item.ID).OrderBy(id => id).ToArray();
	}

	/// <summary>
	/// Error is left unchecked here because tests use this both for refusals and for passing
	/// checks.
	/// </summary>
	public static IGameItemController Verify(PridavexClient client, GameItem item)
	{
		IGameItemController controller = client.CreateGameItemController();
		StandIn.Run(controller, set => controller.GameItemLoaded += (s, e) => set(), () => controller.VerifyPurchase(item));
		return controller;
	}

	[Fact]
	public void GameListsOfEveryKindWithPaging()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Authenticated())
		{
			bool more;
			// Range.Zero returns the whole list. With two games, Range(0, 1) yields the first and
			// sets the over-limit flag, and Range(1, 1) yields the last and clears it.
			Assert.Equal(new[] { "example-game", "other-game" }, Games(client, GamesList.All, Range.Zero, out more));
			Assert.Equal(new[] { "example-game" }, Games(client, GamesList.All, new Range(0, 1), out more));
			Assert.True(more);
			Assert.Equal(new[] { "other-game" }, Games(client, GamesList.All, new Range(1, 1), out more));
			Assert.False(more);
			Assert.Equal(new[] { "example-game" }, Games(client, GamesList.UserGames, Range.Zero, out more));
			Assert.Equal(new[] { "example-game" }, Games(client, GamesList.FeaturedForMyDevice, Range.Zero, out more));
			Assert.Equal(new[] { "example-game", "other-game" }, Games(client, GamesList.NewForMyDevice, Range.Zero, out more));
			Assert.Empty(Games(client, GamesList.PopularForMyDevice, Range.Zero, out more));
		}
	}

	[Fact]
	public void OneGameLoadsItsRecord()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Authenticated())
		{
			// LoadGame takes no argument, so the record returned is the client's own game.
			IGameController controller = client.CreateGameController();
			StandIn.Run(controller, set => controller.GameLoaded += (s, e) => set(), () => controller.LoadGame());
			Assert.Null(controller.Error);
			Assert.Equal("example-game", controller.Game.ID);
			Assert.Equal("Example Game", controller.Game.Name);
			Assert.Equal(new Version(1, 0), controller.Game.Version);
			Assert.Equal("Example Publisher", controller.Game.PublisherName);
		}
	}

	[Fact]
	public void CatalogueByKindTagsAndKeyword()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Authenticated())
		{
			string[] none = new string[0];
			// The all-versions list has three items and the plain DownloadableContent list two, so
			// axe appears only in the former.
			Assert.Equal(new[] { "axe", "shield", "sword" }, Ids(Items(client, GameItemsList.DownloadableContentForAllGameVersions, none, TagSearchOperator.RequiresAll)));
			Assert.Equal(new[] { "shield", "sword" }, Ids(Items(client, GameItemsList.DownloadableContent, none, TagSearchOperator.RequiresAll)));
			// RequiresAll with weapon and wood leaves only axe, while RequiresOneOrMore with metal
			// or wood matches all three; the keyword blade alone picks axe and sword.
			Assert.Equal(new[] { "axe" }, Ids(Items(client, GameItemsList.DownloadableContentForAllGameVersions, new[] { "weapon", "wood" }, TagSearchOperator.RequiresAll)));
			Assert.Equal(new[] { "axe", "shield", "sword" }, Ids(Items(client, GameItemsList.DownloadableContentForAllGameVersions, new[] { "metal", "wood" }, TagSearchOperator.RequiresOneOrMore)));
			Assert.Equal(new[] { "axe", "sword" }, Ids(Items(client, GameItemsList.DownloadableContentForAllGameVersions, none, TagSearchOperator.RequiresAll, "blade")));

			// The CoinPacks list holds exactly one item, typed as CoinPack with value 1.0; the
			// balance test in PaymentTests expects that same 1.0.
			IGameItemsController coins = Items(client, GameItemsList.CoinPacks, none, TagSearchOperator.RequiresAll);
			CoinPack pack = Assert.IsType<CoinPack>(Assert.Single(coins.GameItems));
			Assert.Equal(GameItemKind.ConsumableCoinPack, pack.Kind);
			Assert.Equal(1.0, pack.Value.Value);
		}
	}

	[Fact]
	public void CatalogueItemWithoutPurchaseOrPriceTierHasNone()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Authenticated())
		{
			// The purchase is recorded before loading, so sword carries a real purchase date and a
			// price tier. Axe keeps DateTime.MaxValue and a null tier, which are the values for
			// "not bought".
			standIn.Server.RecordPurchase(StandIn.GameId, "sword");
			GameItem axe = Item(client, "axe");
			Assert.Equal(DateTime.MaxValue, axe.PurchaseDate);
			Assert.Null(axe.PriceTier);
			GameItem sword = Item(client, "sword");
			Assert.NotEqual(DateTime.MaxValue, sword.PurchaseDate);
			Assert.Equal("tier-1", sword.PriceTier.ID);
		}
	}

	[Fact]
	public void PurchaseCheckPassesOnlyForAnOwnedItem()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = Authenticated())
		{
			GameItem sword = Item(client, "sword");
			// Before any purchase, verifying is refused with GameItemNotPurchased and the
			// InvalidProductType status.
			IGameItemController refused = Verify(client, sword);
			Assert.Equal(ErrorCode.GameItemNotPurchased, refused.Error.ErrorCode);
			Assert.Equal(StatusCode.InvalidProductType, refused.Error.Status);

			standIn.Server.RecordPurchase(StandIn.GameId, "sword");
			IGameItemController loaded = client.CreateGameItemController();
			// The item passed in holds only the game and the id, so name, tags (in server order)
			// and download URL all come from the load.
			StandIn.Run(loaded, set => loaded.GameItemLoaded += (s, e) => set(), () => loaded.LoadGameItem(new GameItem(client.Game, "sword")));
			Assert.Null(loaded.Error);
			Assert.Equal("Sword", loaded.GameItem.Name);
			Assert.Equal(new[] { "weapon", "metal" }, loaded.GameItem.Tags);
			Assert.Equal(sword.DownloadURL, loaded.GameItem.DownloadURL);
			Assert.NotEqual(DateTime.MaxValue, loaded.GameItem.PurchaseDate);

			// An unknown id is refused as NotFound rather than as not purchased.
			IGameItemController unknown = Verify(client, new GameItem(client.Game, "no-such-item"));
			Assert.Equal(StatusCode.NotFound, unknown.Error.Status);
		}
	}

	[Fact]
	public void OwnedItemDownloadsIntoTheStoredItemList()
	{
		using (StandIn standIn = new StandIn())
		{
			// Declared outside the first client's block so the second client's stored path can be
			// compared with it.
			string localPath;
			using (PridavexClient client = Authenticated())
			{
				GameItem shield = Item(client, "shield");
				IGameItemController controller = client.CreateGameItemController();
				// This first download comes before any purchase and must fail; the same controller
				// is reused for the paid attempt below.
				StandIn.Run(controller, set => controller.GameItemDownloaded += (s, e) => set(), () => controller.Download(shield));
				Assert.Equal(ErrorCode.GameItemNotPurchased, controller.Error.ErrorCode);

				standIn.Server.RecordPurchase(StandIn.GameId, "shield");
				GameItemDownloadedEventArgs downloaded = null;
				StandIn.Run(controller, set => controller.GameItemDownloaded += (s, e) => { downloaded = e; set(); }, () => controller.Download(shield));
				Assert.Null(controller.Error);
				localPath = downloaded.LocalPath;
				Assert.StartsWith(standIn.Storage, localPath);
				Assert.Equal("shield model v1", File.ReadAllText(localPath));
				// Polls because the stored list may be updated after the download event has been
				// raised.
				Assert.True(SpinWait.SpinUntil(() => client.GameItemList.Contains("shield"), Timeout));
				Assert.Equal(new[] { "shield" }, Ids(Items(client, GameItemsList.Local, new string[0], TagSearchOperator.RequiresAll)));
			}
			// The second client is not authenticated, so the entry it holds can only come from the
			// stored list written by the first client.
			using (PridavexClient second = StandIn.Client())
			{
				Assert.Equal(localPath, second.GameItemList["shield"].LocalPath);
			}
		}
	}
}
