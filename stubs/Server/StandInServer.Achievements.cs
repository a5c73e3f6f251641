// Stand-in for the server's awards and achievements: a game's released award list (the "awards"
// entry of the game in the data file) and each user's achievements per game, kept in memory.
// A submitted achievement is checked against the released awards and kept at its highest value
// (logged as the user's activity); the user's awards path lists the user's achievements as the
// server has them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private static readonly string UserAwardsPath = Token(-1558461778);
		private static readonly string GameAwardsPath = Token(-1558461193);
		private static readonly string AwardListKey = Token(-1558461243);
		private static readonly string AwardsKey = Token(-1558466068);
		private static readonly string AwardNameKey = Token(-1558464851);
		private static readonly string AwardDescriptionKey = Token(-1558464847);

		/// <summary>Keyed by game and user id; each holds the user's achievements by award id.</summary>
		private readonly Dictionary<string, Dictionary<string, JsonObject>> achievements = new Dictionary<string, Dictionary<string, JsonObject>>();

		partial void AddAchievementRoutes()
		{
			routes.Add((x, gameId, rest) =>
			{
				if (rest == GameAwardsPath)
				{
					ReplyReleasedAwards(x, gameId);
					return true;
				}
				if (!rest.StartsWith(UsersPath, StringComparison.Ordinal) || !rest.EndsWith(UserAwardsPath, StringComparison.Ordinal))
				{
					return false;
				}
				string userId = Uri.UnescapeDataString(rest.Substring(UsersPath.Length, rest.Length - UsersPath.Length - UserAwardsPath.Length));
				if (!users.ContainsKey(userId))
				{
					x.Error(HttpStatusCode.NotFound, 0, "no such user");
					return true;
				}
				string key = gameId + "\n" + userId;
				if (!achievements.TryGetValue(key, out Dictionary<string, JsonObject> held))
				{
					held = achievements[key] = new Dictionary<string, JsonObject>();
				}
				if (x.Body?["achievement"] is JsonObject sent)
				{
					SubmitAchievement(x, gameId, userId, held, sent);
				}
				else
				{
					x.Reply(new JsonObject { ["achievements"] = new JsonArray(held.Values.Select(a => a.DeepClone()).ToArray()) });
				}
				return true;
			});
		}

		/// <summary>The game's released award list, in the form the client reads; 422/400 when it has none.</summary>
		private void ReplyReleasedAwards(Exchange x, string gameId)
		{
			if (!(games[gameId]["awards"] is JsonObject released))
			{
				x.Error((HttpStatusCode)422, 400, "the game has no released award list");
				return;
			}
			JsonArray awards = new JsonArray();
			foreach (JsonNode award in released["items"].AsArray())
			{
				JsonObject item = award.DeepClone().AsObject();
				item[AwardNameKey] = item["name"]?.DeepClone();
				item[AwardDescriptionKey] = item["description"]?.DeepClone();
				awards.Add(item);
			}
			x.Reply(new JsonObject { [AwardListKey] = new JsonObject { [IdKey] = released["id"].DeepClone(), [AwardsKey] = awards } });
		}

		/// <summary>
		/// Keeps the achievement for the user when it names a released award of the game's list with
		/// a value in the award's range; a lower value than the one held changes nothing.
		/// </summary>
		private void SubmitAchievement(Exchange x, string gameId, string userId, Dictionary<string, JsonObject> held, JsonObject sent)
		{
			JsonObject released = games[gameId]["awards"] as JsonObject;
			string alias = (string)sent["achieving_award_alias"];
			JsonNode award = released?["items"].AsArray().FirstOrDefault(a => (string)a["id"] == alias);
			if (award == null || (string)sent["achievement_id"] != (string)released["id"])
			{
				x.Error((HttpStatusCode)422, 400, "no such released award");
				return;
			}
			long value = (long)sent["counter_value"];
			long minimum = (long?)award["minimum_value"] ?? 0;
			if (value < minimum || value > minimum + ((long?)award["counter_range"] ?? 0))
			{
				x.Error((HttpStatusCode)422, 0, "the value is out of the award's range");
				return;
			}
			bool known = held.TryGetValue(alias, out JsonObject kept);
			if (!known || (long)kept["counter_value"] < value)
			{
				JsonObject next = sent.DeepClone().AsObject();
				next["id"] = known ? kept["id"].DeepClone() : "achievement-" + (++counter);
				next["user_id"] = userId;
				next["achieving_score_alias"] = gameId;
				held[alias] = kept = next;
				RecordActivity(gameId, userId, "achievement", (string)next["id"], null);
			}
			x.Reply(new JsonObject { ["achievement"] = kept.DeepClone() });
		}
	}
}
