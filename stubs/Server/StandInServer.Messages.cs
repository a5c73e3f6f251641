// Stand-in for the server's messages, activity logs and news feeds. It keeps the messages that
// users send and records activities as users act (a message about a score, a challenge or an
// achievement; other routes record theirs through RecordActivity); the logs are listed from those
// records, newest first. The news feed is RSS built from the game's items in the data file
// ("news": {game id: [items]}), its element names the hidden-string tokens the client's parser reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private static readonly string MessagesPath = Token(-1558447533);
		private static readonly string ActivityKey = Token(-1558469164);
		private static readonly string ReceiversKey = Token(-1558466634);
		private const string ActivitiesPath = "/activities";
		private const string NewsFeedPath = "/news_feed";

		private readonly List<JsonObject> messages = new List<JsonObject>();
		private readonly List<JsonObject> activities = new List<JsonObject>();

		/// <summary>The messages sent in a game, oldest first: each with its sender and the message as sent.</summary>
		public JsonObject[] Messages(string gameId)
		{
			lock (state)
			{
				return messages.Where(m => (string)m["game_id"] == gameId).Select(m => m.DeepClone().AsObject()).ToArray();
			}
		}

		/// <summary>
		/// Records what a user did in a game (target type as Activity reads it: score, challenge,
		/// achievement ...) in the activity logs. Call it under the state lock, as routes are.
		/// </summary>
		private void RecordActivity(string gameId, string userId, string targetType, string targetId, string message)
		{
			activities.Insert(0, new JsonObject
			{
				["id"] = "activity-" + (++counter),
				["message"] = message ?? string.Empty,
				["created_at"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
				["achieving_score_alias"] = gameId,
				["user_id"] = userId,
				["target_id"] = targetId,
				["target_type"] = targetType,
			});
		}

		partial void AddMessageRoutes()
		{
			routes.Add(SendMessage);
			routes.Add(ListActivities);
			routes.Add(ServeNewsFeed);
		}

		/// <summary>{users}{user id}{messages}: the user sends a message; it is kept and logged as an activity about its target.</summary>
		private bool SendMessage(Exchange x, string gameId, string rest)
		{
			if (!rest.StartsWith(UsersPath, StringComparison.Ordinal) || !rest.EndsWith(MessagesPath, StringComparison.Ordinal))
			{
				return false;
			}
			string userId = rest.Substring(UsersPath.Length, rest.Length - UsersPath.Length - MessagesPath.Length);
			JsonObject message = x.Body?["message"] as JsonObject;
			if (!users.ContainsKey(userId))
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such user");
				return true;
			}
			if (message == null)
			{
				x.Error((HttpStatusCode)422, 0, "no message");
				return true;
			}
			JsonObject kept = new JsonObject { ["id"] = "message-" + (++counter), ["game_id"] = gameId, ["sender"] = userId, ["message"] = message.DeepClone() };
			messages.Add(kept);
			JsonNode target = message["target"];
			RecordActivity(gameId, userId, ((string)target?["target_type"])?.ToLowerInvariant(), (string)target?["target_id"], (string)message["text"]);
			x.Reply(kept.DeepClone().AsObject());
			return true;
		}

		/// <summary>
		/// {activities}: the general log, or the log of the game the search names; {users}{user id}{activities}:
		/// the log of the user's buddies, the users who exchanged messages with the user. The range
		/// asked (Page), newest first.
		/// </summary>
		private bool ListActivities(Exchange x, string gameId, string rest)
		{
			if (!rest.EndsWith(ActivitiesPath, StringComparison.Ordinal))
			{
				return false;
			}
			JsonNode body = x.Body;
			IEnumerable<JsonObject> log = activities;
			if (rest.StartsWith(UsersPath, StringComparison.Ordinal))
			{
				HashSet<string> buddies = Buddies(rest.Substring(UsersPath.Length, rest.Length - UsersPath.Length - ActivitiesPath.Length));
				log = log.Where(a => buddies.Contains((string)a["user_id"]));
			}
			else if (rest != ActivitiesPath)
			{
				return false;
			}
			string game = (string)body?[SearchListKey]?["search"]?["query"]?[SearchFeatureKey]?["game_id"];
			if (game != null)
			{
				log = log.Where(a => (string)a["achieving_score_alias"] == game);
			}
			x.Reply(new JsonArray(Page(log, body).Select(a => (JsonNode)new JsonObject { [ActivityKey] = a.DeepClone() }).ToArray()));
			return true;
		}

		private HashSet<string> Buddies(string userId)
		{
			HashSet<string> buddies = new HashSet<string>();
			foreach (JsonObject kept in messages)
			{
				string sender = (string)kept["sender"];
				IEnumerable<string> to = (kept["message"][ReceiversKey] as JsonArray ?? new JsonArray())
					.SelectMany(r => (r["to"] as JsonArray ?? new JsonArray()).Select(u => (string)u));
				if (sender == userId)
				{
					buddies.UnionWith(to.Where(users.ContainsKey));
				}
				else if (to.Contains(userId))
				{
					buddies.Add(sender);
				}
			}
			return buddies;
		}

		/// <summary>{news_feed}: the game's RSS feed from the data file, in the data file's order.</summary>
		private bool ServeNewsFeed(Exchange x, string gameId, string rest)
		{
			if (rest != NewsFeedPath)
			{
				return false;
			}
			StringBuilder text = new StringBuilder();
			using (XmlWriter xml = XmlWriter.Create(new StringWriter(text), new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				xml.WriteStartElement("rss");
				xml.WriteStartElement("channel");
				foreach (JsonNode item in (data["news"]?[gameId] as JsonArray) ?? new JsonArray())
				{
					xml.WriteStartElement(Token(-1558465114));
					xml.WriteElementString(Token(-1558450209), (string)item["guid"]);
					xml.WriteElementString(Token(-1558450232), (string)item["title"]);
					xml.WriteElementString(Token(-1558464851), (string)item["link"]);
					xml.WriteElementString(Token(-1558464847), (string)item["description"]);
					xml.WriteElementString(Token(-1558451166), DateTimeOffset.Parse((string)item["published"], CultureInfo.InvariantCulture).ToString("r", CultureInfo.InvariantCulture));
					if (item["image"] != null)
					{
						xml.WriteStartElement(Token(-1558451148));
						xml.WriteAttributeString(Token(-1558468094), (string)item["image"]["url"]);
						xml.WriteAttributeString(Token(-1558450389), (string)item["image"]["type"]);
						xml.WriteEndElement();
					}
					if ((bool?)item["sticky"] == true)
					{
						xml.WriteStartElement(Token(-1558477817));
						xml.WriteAttributeString(Token(-1558468094), gameId);
						xml.WriteString(Token(-1558451196));
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
				xml.WriteEndElement();
			}
			x.Send(HttpStatusCode.OK, Encoding.UTF8.GetBytes(text.ToString()), "application/rss+xml; charset=utf-8");
			return true;
		}

	}
}
