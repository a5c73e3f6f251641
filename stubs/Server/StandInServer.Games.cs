// Stand-in for the game-services server's games and game items: game lists and one game's record,
// the item catalogue (items and coin packs by kind, tags and keyword), one item's purchase check,
// and the content of an item at its download URL. Games and items come from the data file; an
// item is owned once a purchase of it is recorded for the game (a test's own call, or a payment
// marked paid): the purchase check and the download send no user or device, so ownership is the
// game's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private static readonly string UserPath = Token(-1558461609);
		private static readonly string UserGamesPath = Token(-1558461138);
		private static readonly string GamesPath = Token(-1558461227);
		private static readonly string ItemPath = Token(-1558460634);
		private static readonly string PurchaseCheckPath = Token(-1558460668);
		private static readonly string ItemsKey = Token(-1558472912);
		private static readonly string ItemKey = Token(-1558465114);
		private static readonly string PurchaseKey = Token(-1558460654);
		private static readonly string PurchasedItemKey = Token(-1558467286);
		private static readonly string KeywordKey = Token(-1558477351);
		private static readonly string CoinPacksId = Token(-1558460478);
		private static readonly string VersionKey = Token(-1558461430);
		private static readonly string CoinAmountKey = Token(-1558467999);
		private static readonly string CoinCurrencyKey = Token(-1558467976);
		private const string ContentPath = "/content/";

		/// <summary>The date of each recorded purchase, by game and item id.</summary>
		private readonly Dictionary<string, DateTime> purchases = new Dictionary<string, DateTime>();

		/// <summary>Records a purchase of the game's item (a test's own call, or a paid payment).</summary>
		public void RecordPurchase(string gameId, string itemId)
		{
			lock (state)
			{
				JsonObject item = Item(gameId, itemId) ?? throw new ArgumentException("no such item: " + itemId);
				purchases[gameId + "\n" + (string)item["id"]] = DateTime.UtcNow;
			}
		}

		partial void AddGameRoutes()
		{
			routes.Add((x, gameId, rest) =>
			{
				if (rest == "")
				{
					x.Reply(new JsonObject { ["game"] = GameRecord(games[gameId]) });
				}
				else if (rest == GamesPath || (rest.StartsWith(UserPath, StringComparison.Ordinal) && rest.EndsWith(UserGamesPath, StringComparison.Ordinal)))
				{
					ListGames(x, gameId, rest == GamesPath ? null : rest.Substring(UserPath.Length, rest.Length - UserPath.Length - UserGamesPath.Length));
				}
				else if (rest == "/")
				{
					ListItems(x, gameId);
				}
				else if (rest.StartsWith(ItemPath, StringComparison.Ordinal) && rest.EndsWith(PurchaseCheckPath, StringComparison.Ordinal))
				{
					CheckPurchase(x, gameId, rest.Substring(ItemPath.Length, rest.Length - ItemPath.Length - PurchaseCheckPath.Length));
				}
				else if (rest.StartsWith(ContentPath, StringComparison.Ordinal))
				{
					SendContent(x, gameId, Uri.UnescapeDataString(rest.Substring(ContentPath.Length)));
				}
				else
				{
					return false;
				}
				return true;
			});
		}

		/// <summary>A game's record as the client reads it; the secret and the items stay on the server.</summary>
		private static JsonObject GameRecord(JsonObject game)
		{
			JsonObject record = game.DeepClone().AsObject();
			record.Remove("secret");
			record.Remove("items");
			return record;
		}

		/// <summary>
		/// The games of a list: with a search, those whose fields match its features (the device
		/// lists: those the data file puts in the list the search names, for a known device);
		/// without one, the games the user has played. The range asked for is answered with one
		/// game more, when there is one, so the client sees that more follow.
		/// </summary>
		private void ListGames(Exchange x, string gameId, string userId)
		{
			if (userId != null && !users.ContainsKey(userId))
			{
				x.Error(HttpStatusCode.NotFound, 303, "no such user");
				return;
			}
			JsonObject sent = x.Body as JsonObject ?? new JsonObject();
			JsonObject search = sent[SearchListKey] as JsonObject;
			IEnumerable<JsonObject> found;
			if (search == null)
			{
				if (userId == null)
				{
					x.Error((HttpStatusCode)422, 300, "a user's games need a user");
					return;
				}
				found = games.Where(game => players.TryGetValue(game.Key, out HashSet<string> ids) && ids.Contains(userId)).Select(game => game.Value);
			}
			else
			{
				JsonObject feature = search["search"]?["query"]?["feature"] as JsonObject ?? new JsonObject();
				string list = (string)search["id"];
				if (list != null && !devices.Where(pair => pair.Key.StartsWith(gameId + "\n", StringComparison.Ordinal)).Any(pair => (string)pair.Value["id"] == (string)feature["device_id"]))
				{
					x.Error(HttpStatusCode.NotFound, 301, "no such device");
					return;
				}
				found = games.Values.Where(game => list != null
					? (game["lists"] as JsonArray ?? new JsonArray()).Any(l => (string)l == list)
					: feature.All(pair => game[pair.Key] != null && game[pair.Key].ToJsonString() == pair.Value.ToJsonString()));
			}
			x.Reply(new JsonArray(Page(found, sent).Select(game => (JsonNode)new JsonObject { ["game"] = GameRecord(game) }).ToArray()));
		}

		private JsonObject Item(string gameId, string itemId)
		{
			JsonArray items = games[gameId]["items"] as JsonArray ?? new JsonArray();
			return items.OfType<JsonObject>().FirstOrDefault(item => string.Equals((string)item["id"], itemId, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The game's item that a path names, or null once it is answered that there is none.</summary>
		private JsonObject PathItem(Exchange x, string gameId, string itemId)
		{
			JsonObject item = Item(gameId, Uri.UnescapeDataString(itemId));
			if (item == null)
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such item");
			}
			return item;
		}

		private bool Owns(string gameId, string itemId, out DateTime date)
		{
			return purchases.TryGetValue(gameId + "\n" + itemId, out date);
		}

		/// <summary>
		/// An item's record as the client reads it: tags space-separated, a coin pack's value under
		/// the coin keys, the purchase date when it is owned, and the URL of its content.
		/// </summary>
		private JsonObject ItemRecord(string gameId, JsonObject item)
		{
			string id = (string)item["id"];
			JsonObject record = new JsonObject
			{
				["id"] = id,
				["name"] = item["name"]?.DeepClone(),
				["description"] = item["description"]?.DeepClone(),
				["product_identifier"] = item["product_identifier"]?.DeepClone(),
				["tags"] = string.Join(" ", (item["tags"] as JsonArray ?? new JsonArray()).Select(t => (string)t)),
			};
			if (item["price_tier"] != null)
			{
				record["price_tier"] = item["price_tier"].DeepClone();
			}
			if (item["coins"] != null)
			{
				record[CoinAmountKey] = item["coins"]["amount"].DeepClone();
				record[CoinCurrencyKey] = item["coins"]["currency"].DeepClone();
			}
			if (item["content"] != null)
			{
				record["content_type"] = "text/plain";
				record["content_size"] = Encoding.UTF8.GetByteCount((string)item["content"]);
				record["url"] = BaseUrl + GamePath + gameId + ContentPath + Uri.EscapeDataString(id);
			}
			if (Owns(gameId, id, out DateTime date))
			{
				record["purchase"] = new JsonObject { ["date"] = date.ToString("o") };
			}
			return record;
		}

		/// <summary>
		/// The catalogue: coin packs, or the downloadable items (of the game version the filter
		/// names, if any), carrying all the tags asked for ("tags") or one of them ("tag_ids"), and
		/// holding the keyword in name or description.
		/// </summary>
		private void ListItems(Exchange x, string gameId)
		{
			JsonObject sent = x.Body as JsonObject ?? new JsonObject();
			JsonObject search = sent[SearchListKey] as JsonObject;
			if (search == null)
			{
				x.Error((HttpStatusCode)422, 300, "no item list named");
				return;
			}
			string keyword = (string)sent[KeywordKey];
			bool coinPacks = (string)search["id"] == CoinPacksId;
			JsonObject feature = search["search"]?["query"]?["feature"] as JsonObject ?? new JsonObject();
			string version = (string)feature[VersionKey];
			string[] all = Strings(feature["tags"]);
			string[] any = Strings(feature["tag_ids"]);
			JsonArray found = new JsonArray();
			foreach (JsonObject item in (games[gameId]["items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
			{
				string[] tags = Strings(item["tags"]);
				string text = (string)item["name"] + " " + (string)item["description"];
				if ((item["coins"] != null) == coinPacks
					&& (version == null || Strings(item["versions"]).Contains(version))
					&& all.All(tags.Contains)
					&& (any.Length == 0 || any.Any(tags.Contains))
					&& (string.IsNullOrEmpty(keyword) || text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0))
				{
					found.Add(new JsonObject { [ItemKey] = ItemRecord(gameId, item) });
				}
			}
			x.Reply(new JsonObject { [ItemsKey] = found });
		}

		private static string[] Strings(JsonNode array)
		{
			return (array as JsonArray ?? new JsonArray()).Select(value => (string)value).ToArray();
		}

		/// <summary>
		/// The purchase of an item: the purchased item when it is owned, an empty answer when not;
		/// an unknown item is an error.
		/// </summary>
		private void CheckPurchase(Exchange x, string gameId, string itemId)
		{
			JsonObject item = PathItem(x, gameId, itemId);
			if (item == null)
			{
				return;
			}
			JsonObject body = new JsonObject();
			if (Owns(gameId, (string)item["id"], out DateTime date))
			{
				JsonObject record = ItemRecord(gameId, item);
				record[IdKey] = record["id"].DeepClone();
				body[PurchaseKey] = new JsonObject { [PurchasedItemKey] = record };
			}
			x.Reply(body);
		}

		/// <summary>Serves an item's content, when the item is owned.</summary>
		private void SendContent(Exchange x, string gameId, string itemId)
		{
			JsonObject item = Item(gameId, itemId);
			if (item == null || item["content"] == null)
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such content");
				return;
			}
			if (!Owns(gameId, (string)item["id"], out DateTime date))
			{
				x.Error(HttpStatusCode.Forbidden, 401, "the item is not purchased");
				return;
			}
			x.Send(HttpStatusCode.OK, Encoding.UTF8.GetBytes((string)item["content"]), "text/plain");
		}
	}
}
