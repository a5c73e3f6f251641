// Stand-in for the game-services server's challenge service: it keeps the challenges that clients
// open (ChallengeScoreRequest with the contender's score), accept (ChallengeAcceptAction) and
// complete (ChallengeScoreRequest with the contestant's score), with their states, scores and
// stakes. Each user's balance (the one the payments credit) starts, in a game with one, at the
// game's "starting_balance" from the data file. A side's score counts as a score of the game too
// (the score routes' RecordScore). A side's stake leaves its balance when it opens or accepts a
// challenge; the winner, decided only from the two scores sent, gets the prize (both stakes). It
// lists the open challenges and the history (ChallengesRequest), of one user or of the whole game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		/// <summary>The keys and state names of a challenge on the wire (the library's hidden strings).</summary>
		private static class ChallengeKeys
		{
			public static readonly string Challenge = Token(-1558465903);
			public static readonly string State = Token(-1558464634);
			public static readonly string Mode = Token(-1558464537);
			public static readonly string Level = Token(-1558464534);
			public static readonly string GameId = Token(-1558463396);
			public static readonly string ContenderId = Token(-1558464514);
			public static readonly string Contender = Token(-1558464802);
			public static readonly string ContenderScore = Token(-1558465502);
			public static readonly string ContestantId = Token(-1558465476);
			public static readonly string Contestant = Token(-1558465461);
			public static readonly string ContestantScore = Token(-1558465426);
			public static readonly string Stake = Token(-1558464722);
			public static readonly string Winner = Token(-1558465448);
			public static readonly string Prize = Token(-1558465363);
			public static readonly string Opened = Token(-1558464763);
			public static readonly string Accepted = Token(-1558464702);
			public static readonly string Completed = Token(-1558464737);
		}

		/// <summary>One challenge as the server keeps it; scores are kept as the client sent them, with an id.</summary>
		private sealed class StoredChallenge
		{
			public string Id;
			public string GameId;
			public string State;
			public JsonNode Mode;
			public int Level;
			public string ContenderId;
			public string ContestantId;
			public long Stake;
			public string Currency;
			public JsonObject ContenderScore;
			public JsonObject ContestantScore;
			public string WinnerId;
			public long Prize;
		}

		private readonly List<StoredChallenge> challenges = new List<StoredChallenge>();

		partial void AddChallengeRoutes()
		{
			routes.Add((x, gameId, rest) =>
			{
				// A user's lists come under the users path: {users}{user id}/challenges/{open|history}.
				int scoped = rest.StartsWith(UsersPath, StringComparison.Ordinal) ? rest.IndexOf("/challenges/", StringComparison.Ordinal) : -1;
				string userId = scoped > 0 ? Uri.UnescapeDataString(rest.Substring(UsersPath.Length, scoped - UsersPath.Length)) : null;
				string[] parts = (scoped > 0 ? rest.Substring(scoped) : rest).Split('/');
				if (parts.Length == 3 && parts[1] == "challenges" && (parts[2] == "open" || parts[2] == "history"))
				{
					ListChallenges(x, gameId, userId, parts[2] == "history");
				}
				else if (userId != null || parts[0].Length > 0)
				{
					return false;
				}
				else if (parts.Length == 2 && parts[1] == "challenges")
				{
					OpenChallenge(x, gameId, Sent(x));
				}
				else if (parts.Length == 4 && parts[1] == "challenges" && (parts[3] == "accept" || parts[3] == "score"))
				{
					StoredChallenge challenge = challenges.FirstOrDefault(c => c.GameId == gameId && c.Id == Uri.UnescapeDataString(parts[2]));
					if (challenge == null)
					{
						x.Error(HttpStatusCode.NotFound, 0, "no such challenge");
					}
					else if (parts[3] == "accept")
					{
						AcceptChallenge(x, challenge, Sent(x));
					}
					else
					{
						CompleteChallenge(x, challenge, Sent(x));
					}
				}
				else
				{
					return false;
				}
				return true;
			});
		}

		/// <summary>The challenge a request sent, or null.</summary>
		private static JsonObject Sent(Exchange x)
		{
			return x.Body?[ChallengeKeys.Challenge] as JsonObject;
		}

		/// <summary>
		/// A user who signs in to a game with a starting balance (the data file's "starting_balance")
		/// gets it when it holds no balance yet; the session reply carries the balance (AddBalance).
		/// </summary>
		private void StartBalance(string gameId, string userId)
		{
			if (games[gameId]["starting_balance"] is JsonObject start && !balances.ContainsKey(userId))
			{
				balances[userId] = start.DeepClone().AsObject();
			}
		}

		private static JsonObject Money(long amount, string currency)
		{
			return new JsonObject { ["amount"] = amount, ["currency"] = currency };
		}

		/// <summary>
		/// Takes the stake from the user's balance; a stake above the balance (or in another currency,
		/// or without a balance) is refused (422).
		/// </summary>
		private bool TakeStake(Exchange x, StoredChallenge challenge, string userId)
		{
			JsonObject balance = balances.TryGetValue(userId, out JsonObject held) ? held : null;
			if (balance == null || !string.Equals(challenge.Currency, (string)balance["currency"], StringComparison.OrdinalIgnoreCase) || challenge.Stake > (long)balance["amount"])
			{
				x.Error((HttpStatusCode)422, 700, "the stake is above the balance");
				return false;
			}
			balance["amount"] = (long)balance["amount"] - challenge.Stake;
			return true;
		}

		/// <summary>A side's score sent inline: it counts as a score of the game (RecordScore) and is kept with that id.</summary>
		private JsonObject KeepScore(string gameId, string userId, JsonNode score)
		{
			JsonObject kept = score.DeepClone().AsObject();
			kept["id"] = RecordScore(gameId, userId, kept).Id;
			return kept;
		}

		/// <summary>
		/// A challenge not yet on the server arrives with its contender's score: it is kept as Opened,
		/// for the contestant named or anyone, and the contender's stake is taken.
		/// </summary>
		private void OpenChallenge(Exchange x, string gameId, JsonObject sent)
		{
			string contenderId = (string)sent?[ChallengeKeys.ContenderId];
			if (contenderId == null || !users.ContainsKey(contenderId) || !(sent[ChallengeKeys.ContenderScore] is JsonObject) || !(sent[ChallengeKeys.Stake] is JsonObject))
			{
				x.Error((HttpStatusCode)422, 0, "a challenge opens with its contender, stake and score");
				return;
			}
			StoredChallenge challenge = new StoredChallenge
			{
				GameId = gameId,
				State = ChallengeKeys.Opened,
				Mode = sent[ChallengeKeys.Mode]?.DeepClone(),
				Level = (int?)sent[ChallengeKeys.Level] ?? 0,
				ContenderId = contenderId,
				ContestantId = (string)sent[ChallengeKeys.ContestantId],
				Stake = (long)sent[ChallengeKeys.Stake]["amount"],
				Currency = (string)sent[ChallengeKeys.Stake]["currency"],
			};
			if (!TakeStake(x, challenge, contenderId))
			{
				return;
			}
			challenge.Id = "challenge-" + (++counter);
			challenge.ContenderScore = KeepScore(gameId, contenderId, sent[ChallengeKeys.ContenderScore]);
			challenges.Add(challenge);
			ReplyChallenge(x, challenge);
		}

		/// <summary>
		/// An Opened challenge is accepted by the contestant it names, or by anyone but its contender
		/// when it names none (else 409); the contestant's stake is taken and it becomes Accepted.
		/// </summary>
		private void AcceptChallenge(Exchange x, StoredChallenge challenge, JsonObject sent)
		{
			string userId = (string)sent?[ChallengeKeys.ContestantId];
			if (userId == null || !users.ContainsKey(userId))
			{
				x.Error((HttpStatusCode)422, 0, "the challenge is accepted by a known user");
				return;
			}
			if (challenge.State != ChallengeKeys.Opened || userId == challenge.ContenderId || (challenge.ContestantId != null && challenge.ContestantId != userId))
			{
				x.Error(HttpStatusCode.Conflict, 0, "the challenge is not open for this user");
				return;
			}
			if (!TakeStake(x, challenge, userId))
			{
				return;
			}
			challenge.ContestantId = userId;
			challenge.State = ChallengeKeys.Accepted;
			ReplyChallenge(x, challenge);
		}

		/// <summary>
		/// The contestant's score completes an Accepted challenge. The higher result wins (the minor
		/// result breaks a tie); the winner's balance gets the prize, both stakes. Equal scores leave
		/// it without a winner or prize.
		/// </summary>
		private void CompleteChallenge(Exchange x, StoredChallenge challenge, JsonObject sent)
		{
			if (challenge.State != ChallengeKeys.Accepted || (string)sent?[ChallengeKeys.ContestantId] != challenge.ContestantId || !(sent[ChallengeKeys.ContestantScore] is JsonObject))
			{
				x.Error(HttpStatusCode.Conflict, 0, "the challenge takes its accepted contestant's score");
				return;
			}
			challenge.ContestantScore = KeepScore(challenge.GameId, challenge.ContestantId, sent[ChallengeKeys.ContestantScore]);
			challenge.State = ChallengeKeys.Completed;
			int order = ((double)challenge.ContestantScore["result"]).CompareTo((double)challenge.ContenderScore["result"]);
			if (order == 0)
			{
				order = ((double)challenge.ContestantScore["minor_result"]).CompareTo((double)challenge.ContenderScore["minor_result"]);
			}
			if (order != 0)
			{
				challenge.WinnerId = order > 0 ? challenge.ContestantId : challenge.ContenderId;
				challenge.Prize = 2 * challenge.Stake;
				balances[challenge.WinnerId]["amount"] = (long)balances[challenge.WinnerId]["amount"] + challenge.Prize;
			}
			ReplyChallenge(x, challenge);
		}

		/// <summary>
		/// The open challenges (not completed) or the history (completed), newest first, of the game
		/// or of one user: a user's open list also holds the challenges it may accept. The range
		/// sent picks the part; one more than asked tells the client there are more.
		/// </summary>
		private void ListChallenges(Exchange x, string gameId, string userId, bool history)
		{
			IEnumerable<StoredChallenge> found = challenges.Where(c => c.GameId == gameId && (c.State == ChallengeKeys.Completed) == history);
			if (userId != null)
			{
				found = found.Where(c => c.ContenderId == userId || c.ContestantId == userId || (!history && c.ContestantId == null));
			}
			x.Reply(new JsonArray(Page(found.Reverse(), x.Body).Select(c => (JsonNode)new JsonObject { [ChallengeKeys.Challenge] = Describe(c) }).ToArray()));
		}

		private void ReplyChallenge(Exchange x, StoredChallenge challenge)
		{
			x.Reply(new JsonObject { [ChallengeKeys.Challenge] = Describe(challenge) });
		}

		/// <summary>A challenge as the library reads it, with its participants as user objects.</summary>
		private JsonObject Describe(StoredChallenge c)
		{
			JsonObject described = new JsonObject
			{
				["id"] = c.Id,
				[ChallengeKeys.State] = c.State,
				[ChallengeKeys.Level] = c.Level,
				[ChallengeKeys.GameId] = c.GameId,
				[ChallengeKeys.Contender] = users[c.ContenderId].DeepClone(),
				[ChallengeKeys.ContenderScore] = c.ContenderScore.DeepClone(),
				[ChallengeKeys.Stake] = Money(c.Stake, c.Currency),
			};
			if (c.Mode != null)
			{
				described[ChallengeKeys.Mode] = c.Mode.DeepClone();
			}
			if (c.ContestantId != null && users.ContainsKey(c.ContestantId))
			{
				described[ChallengeKeys.Contestant] = users[c.ContestantId].DeepClone();
			}
			if (c.ContestantScore != null)
			{
				described[ChallengeKeys.ContestantScore] = c.ContestantScore.DeepClone();
			}
			if (c.WinnerId != null)
			{
				described[ChallengeKeys.Winner] = new JsonObject { [IdKey] = c.WinnerId };
				described[ChallengeKeys.Prize] = Money(c.Prize, c.Currency);
			}
			return described;
		}
	}
}
