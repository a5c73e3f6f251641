// Stand-in for the game-services server's score service: it keeps the scores that clients submit,
// per game and mode, and answers from them the three score requests of the library: a submission
// (ScoreSubmitRequest, answered with the user's previous best score in that mode), a range of the
// ordered leaderboard (RangeScoreRequest) and a rank (ScoreListRequest). A search list's scopes
// filter the scores by their submission time, by the requesting user and his buddies (the users who
// exchanged messages with him), and by the users' nationality or location, as far as the users this
// server holds tell.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private static readonly string ScoresPath = Token(-1558448042);
		private static readonly string RankingPath = Token(-1558447208);
		private static readonly string ScoreKey = Token(-1558465794);
		private static readonly string ModeKey = Token(-1558464537);
		private static readonly string ScoreUserKey = Token(-1558463463);
		private static readonly string ScoresKey = Token(-1558447952);
		private static readonly string RankingKey = Token(-1558447117);
		private static readonly string RankKey = Token(-1558447163);
		private static readonly string RankOffsetKey = Token(-1558447160);
		private static readonly string NationalityKey = Token(-1558455794);
		private static readonly string LocationKey = Token(-1558455776);
		private static readonly string CountryKey = Token(-1558455757);

		/// <summary>The submitted scores: per game, then per mode, in the order they came in.</summary>
		private readonly Dictionary<string, Dictionary<int, List<SubmittedScore>>> scores = new Dictionary<string, Dictionary<int, List<SubmittedScore>>>();

		/// <summary>One submitted score as the server keeps it.</summary>
		internal sealed class SubmittedScore
		{
			public string Id;
			public string UserId;
			public double Result;
			public double MinorResult;
			public int Mode;
			public int Level;
			public JsonNode Context;
			public DateTime SubmittedAt;
		}

		partial void AddScoreRoutes()
		{
			routes.Add((x, gameId, rest) =>
			{
				if (rest == ScoresPath && x.Body?[ScoreKey] is JsonObject)
				{
					SubmitScore(x, gameId, x.Body[ScoreKey].AsObject());
				}
				else if (rest == ScoresPath)
				{
					ReplyRange(x, gameId, x.Body?.AsObject() ?? new JsonObject());
				}
				else if (rest == RankingPath)
				{
					ReplyRanking(x, gameId, x.Body?.AsObject() ?? new JsonObject());
				}
				else
				{
					return false;
				}
				return true;
			});
		}

		/// <summary>The scores of a game in a mode, in the order they came in (an empty list when none).</summary>
		internal List<SubmittedScore> ScoresOf(string gameId, int mode)
		{
			if (!scores.TryGetValue(gameId, out Dictionary<int, List<SubmittedScore>> modes))
			{
				scores[gameId] = modes = new Dictionary<int, List<SubmittedScore>>();
			}
			if (!modes.TryGetValue(mode, out List<SubmittedScore> list))
			{
				modes[mode] = list = new List<SubmittedScore>();
			}
			return list;
		}

		/// <summary>Best first: the higher result, then the higher minor result, then (the sort is stable) the earlier score.</summary>
		internal static List<SubmittedScore> Ordered(IEnumerable<SubmittedScore> list)
		{
			return list.OrderByDescending(s => s.Result).ThenByDescending(s => s.MinorResult).ToList();
		}

		/// <summary>A user's best score in a game and mode, or null.</summary>
		internal SubmittedScore BestScore(string gameId, int mode, string userId)
		{
			return Ordered(ScoresOf(gameId, mode)).FirstOrDefault(s => s.UserId == userId);
		}

		private void SubmitScore(Exchange x, string gameId, JsonObject sent)
		{
			string userId = (string)sent["user_id"];
			if (userId == null || !users.ContainsKey(userId))
			{
				x.Error((HttpStatusCode)422, 0, "the score has no known user");
				return;
			}
			SubmittedScore previous = BestScore(gameId, (int?)sent["mode"] ?? 0, userId);
			SubmittedScore score = RecordScore(gameId, userId, sent);
			RecordActivity(gameId, userId, "score", score.Id, null);
			JsonObject body = new JsonObject();
			if (previous != null)
			{
				body[ScoreKey] = ScoreJson(previous);
			}
			x.Reply(body);
		}

		/// <summary>Keeps a score as a client wrote it (Score.WriteDetails) for the user, now.</summary>
		internal SubmittedScore RecordScore(string gameId, string userId, JsonObject sent)
		{
			SubmittedScore score = new SubmittedScore
			{
				Id = "score-" + (++counter),
				UserId = userId,
				Result = (double?)sent["result"] ?? 0,
				MinorResult = (double?)sent["minor_result"] ?? 0,
				Mode = (int?)sent["mode"] ?? 0,
				Level = (int?)sent["level"] ?? 0,
				Context = sent["context"]?.DeepClone(),
				SubmittedAt = DateTime.UtcNow,
			};
			ScoresOf(gameId, score.Mode).Add(score);
			return score;
		}

		/// <summary>
		/// The asked range of the mode's ordered list, with one score more when the list goes on (the
		/// client cuts it and so knows there is a next range).
		/// </summary>
		private void ReplyRange(Exchange x, string gameId, JsonObject sent)
		{
			List<SubmittedScore> list = Search(gameId, (int?)sent[ModeKey] ?? 0, (string)sent[ScoreUserKey], sent[SearchListKey] as JsonObject);
			JsonArray items = new JsonArray();
			foreach (SubmittedScore score in Page(list, sent))
			{
				items.Add(new JsonObject { [ScoreKey] = ScoreJson(score) });
			}
			x.Reply(new JsonObject { [ScoresKey] = items });
		}

		/// <summary>
		/// The rank of the sent score, or of the user's best score in the mode (0 when he has none), in
		/// the mode's list, with the ranked score and the number of scores in the list (under the key
		/// the request reads second).
		/// </summary>
		private void ReplyRanking(Exchange x, string gameId, JsonObject sent)
		{
			JsonObject sentScore = sent[ScoreKey] as JsonObject;
			int mode = (int?)(sentScore != null ? sentScore["mode"] : sent[ModeKey]) ?? 0;
			string userId = (string)(sentScore != null ? sentScore["user_id"] : sent[ScoreUserKey]);
			List<SubmittedScore> list = Search(gameId, mode, userId, sent[SearchListKey] as JsonObject);
			JsonObject ranking = new JsonObject { [RankKey] = 0, [RankOffsetKey] = list.Count };
			if (sentScore != null)
			{
				double result = (double?)sentScore["result"] ?? 0;
				double minorResult = (double?)sentScore["minor_result"] ?? 0;
				ranking[RankKey] = 1 + list.Count(s => s.Result > result || (s.Result == result && s.MinorResult > minorResult));
				ranking[ScoreKey] = sentScore.DeepClone();
			}
			else
			{
				int index = list.FindIndex(s => s.UserId == userId);
				if (index >= 0)
				{
					ranking[RankKey] = index + 1;
					ranking[ScoreKey] = ScoreJson(list[index]);
				}
			}
			x.Reply(new JsonArray { new JsonObject { [RankingKey] = ranking } });
		}

		/// <summary>The mode's ordered scores that the search list's scopes let through.</summary>
		private List<SubmittedScore> Search(string gameId, int mode, string userId, JsonObject searchList)
		{
			JsonObject scopes = searchList?[Token(-1558465332)]?[Token(-1558470425)]?[Token(-1558470424)] as JsonObject ?? new JsonObject();
			IEnumerable<SubmittedScore> found = ScoresOf(gameId, mode);
			string time = (string)scopes[Token(-1558470407)];
			TimeSpan? age = time == Token(-1558470350) ? TimeSpan.FromHours(24)
				: time == Token(-1558470443) ? TimeSpan.FromDays(7)
				: time == Token(-1558470363) ? TimeSpan.FromDays(30)
				: (TimeSpan?)null;
			if (age.HasValue)
			{
				DateTime since = DateTime.UtcNow - age.Value;
				found = found.Where(s => s.SubmittedAt >= since);
			}
			string friendsOf = (string)scopes[Token(-1558470336)];
			if (friendsOf != null)
			{
				// The user's buddies are those who exchanged messages with him (as for the buddies' activity log).
				HashSet<string> circle = Buddies(friendsOf);
				circle.Add(friendsOf);
				found = found.Where(s => circle.Contains(s.UserId));
			}
			if (scopes[Token(-1558470260)] is JsonObject countryScope)
			{
				// The region scope names no country: it is the asking user's location. A nationality
				// scope names the user's nationality; a user with none shares it with nobody.
				string country = (string)countryScope[Token(-1558470253)];
				bool region = country == Token(-1558470171);
				country = region ? UserValue(userId, LocationKey, CountryKey) : country;
				found = found.Where(s => country != null && (region ? UserValue(s.UserId, LocationKey, CountryKey) : UserValue(s.UserId, NationalityKey)) == country);
			}
			return Ordered(found);
		}

		/// <summary>A text value of a user that this server holds, by its path of keys, or null.</summary>
		private string UserValue(string userId, params string[] path)
		{
			JsonNode value = userId != null && users.TryGetValue(userId, out JsonObject user) ? user : null;
			foreach (string key in path)
			{
				value = (value as JsonObject)?[key];
			}
			return (string)value;
		}

		/// <summary>A score as the client reads it, with its user.</summary>
		internal JsonObject ScoreJson(SubmittedScore score)
		{
			JsonObject json = new JsonObject
			{
				["id"] = score.Id,
				["result"] = score.Result,
				["minor_result"] = score.MinorResult,
				["mode"] = score.Mode,
				["level"] = score.Level,
				["user"] = users[score.UserId].DeepClone(),
			};
			if (score.Context != null)
			{
				json["context"] = score.Context.DeepClone();
			}
			return json;
		}
	}
}
