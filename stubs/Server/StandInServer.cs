// Stand-in for the game-services server that the library talks to: an HttpListener on 127.0.0.1 that
// keeps its state in memory and answers the library's requests from what clients sent before. What a
// game's operator would set up (games with their secrets) comes from the data file. Keys and path
// pieces that the library hides are the StringTable tokens (made by Token from each id), as on the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer : IDisposable
	{
		private static readonly string GamePath = Token(-1558461868);
		private static readonly string TypeKey = Token(-1558472077);
		private static readonly string IdKey = Token(-1558472257);
		private static readonly string ReplyPrefix = Token(-1558472327);
		private static readonly string DeviceKey = Token(-1558467606);
		private static readonly string UserKey = Token(-1558470902);
		private static readonly string LoginKey = Token(-1558469236);
		private static readonly string StatusKey = Token(-1558469630);
		private static readonly string UsersPath = Token(-1558461815);
		private static readonly string SearchListKey = Token(-1558461307);
		private const string MacHeader = "X-Mac";

		/// <summary>The token of a hidden-string id, by the library's rule: an underscore and the id's number.</summary>
		public static string Token(int id)
		{
			return "_" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, JsonObject> games = new Dictionary<string, JsonObject>();
		private readonly Dictionary<string, JsonObject> devices = new Dictionary<string, JsonObject>();
		private readonly Dictionary<string, JsonObject> users = new Dictionary<string, JsonObject>();
		private readonly object state = new object();
		private readonly JsonObject data;
		private readonly List<Func<Exchange, string, string, bool>> routes = new List<Func<Exchange, string, string, bool>>();
		// Pages a browser opens outside the game paths, unsigned (the stand-in sign-in page): each
		// answers the path and returns true, or returns false when the path is not its own.
		private readonly List<Func<HttpListenerContext, string, bool>> pages = new List<Func<HttpListenerContext, string, bool>>();
		private int counter;

		public StandInServer(int port, string dataFile)
		{
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(BaseUrl);
			data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
			foreach (JsonNode game in data["games"].AsArray())
			{
				games[(string)game["id"]] = game.AsObject();
			}
			AddScoreRoutes();
			AddUserRoutes();
			AddGameRoutes();
			AddPaymentRoutes();
			AddChallengeRoutes();
			AddMessageRoutes();
			AddSocialRoutes();
			AddClientRoutes();
			AddAchievementRoutes();
		}

		// Each job's routes live in a file of their own (StandInServer.<Job>.cs), which adds a route to
		// routes: it answers the request and returns true, or returns false when the path is not its own.
		partial void AddScoreRoutes();
		partial void AddUserRoutes();
		partial void AddGameRoutes();
		partial void AddPaymentRoutes();
		partial void AddChallengeRoutes();
		partial void AddMessageRoutes();
		partial void AddSocialRoutes();
		partial void AddClientRoutes();
		partial void AddAchievementRoutes();

		/// <summary>A session was opened for the user in the game (the user search scopes by it).</summary>
		partial void UserAuthenticated(string gameId, JsonObject user);

		/// <summary>Adds the user's balance, where the user has one, to the session's reply.</summary>
		partial void AddBalance(string userId, JsonObject reply);

		public string BaseUrl { get; }

		public void Start()
		{
			listener.Start();
			Task.Run(Listen);
		}

		public void Dispose()
		{
			listener.Close();
		}

		private async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			Exchange x = new Exchange(context);
			try
			{
				string path = context.Request.Url.AbsolutePath.TrimStart('/');
				lock (state)
				{
					if (pages.Any(page => page(context, path)))
					{
						return;
					}
				}
				bool underGame = path.StartsWith(GamePath, StringComparison.Ordinal);
				// A path outside the games' own (a user's games, for example) belongs to the game whose secret signed it.
				string gameId = underGame
					? games.Keys.Where(id => path.Substring(GamePath.Length).StartsWith(id, StringComparison.Ordinal)).OrderByDescending(id => id.Length).FirstOrDefault()
					: games.Keys.FirstOrDefault(id => SignatureMatches(x, (string)games[id]["secret"]));
				if (gameId == null)
				{
					x.Error(HttpStatusCode.NotFound, 0, "no such game");
					return;
				}
				if (!SignatureMatches(x, (string)games[gameId]["secret"]))
				{
					x.Error(HttpStatusCode.Unauthorized, 0, "the request signature does not match");
					return;
				}
				string rest = underGame ? path.Substring(GamePath.Length + gameId.Length) : path;
				lock (state)
				{
					Route(x, gameId, rest);
				}
			}
			catch (Exception e)
			{
				x.Error(HttpStatusCode.InternalServerError, 0, e.Message);
			}
		}

		private static bool SignatureMatches(Exchange x, string secret)
		{
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
			{
				return x.Mac == Convert.ToBase64String(hmac.ComputeHash(x.RequestBytes));
			}
		}

		private void Route(Exchange x, string gameId, string rest)
		{
			if (rest == "/device")
			{
				RegisterDevice(x, gameId);
			}
			else if (rest.StartsWith("/device/", StringComparison.Ordinal))
			{
				FetchDevice(x, gameId, Uri.UnescapeDataString(rest.Substring("/device/".Length)));
			}
			else if (rest == "/session")
			{
				Authenticate(x, gameId);
			}
			else if (!routes.Any(route => route(x, gameId, rest)))
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such resource");
			}
		}

		/// <summary>
		/// The range a list request sent: the items from its offset on and, when it sent a length, one
		/// more than that (the client cuts it and so knows there is a next range).
		/// </summary>
		private static IEnumerable<T> Page<T>(IEnumerable<T> found, JsonNode sent)
		{
			found = found.Skip((int?)sent?["offset"] ?? 0);
			return sent?["length"] != null ? found.Take((int)sent["length"] + 1) : found;
		}

		private const string CreatedState = "Created";

		/// <summary>
		/// A device is known by its unique id within a game: the first registration creates it (201),
		/// later ones update its description and find it again (200).
		/// </summary>
		private void RegisterDevice(Exchange x, string gameId)
		{
			JsonObject sent = x.Body?[DeviceKey] as JsonObject;
			string uniqueId = (string)sent?["device_id"];
			if (string.IsNullOrEmpty(uniqueId))
			{
				x.Error((HttpStatusCode)422, 301, "the device has no unique id");
				return;
			}
			string key = gameId + "\n" + uniqueId;
			bool created = !devices.TryGetValue(key, out JsonObject device);
			if (created)
			{
				// Created (a DeviceState name) until the device's session is authenticated, so the
				// update that follows the create in the same registration reports it too.
				device = new JsonObject { ["id"] = "device-" + (++counter), ["state"] = CreatedState };
				devices[key] = device;
			}
			foreach (string field in new[] { "device_id", "name", "model", "system_name", "system_version" })
			{
				if (sent[field] != null)
				{
					device[field] = sent[field].DeepClone();
				}
			}
			ReplyDevice(x, device, created ? 201 : 200);
		}

		private void FetchDevice(Exchange x, string gameId, string uniqueId)
		{
			if (!devices.TryGetValue(gameId + "\n" + uniqueId, out JsonObject device))
			{
				x.Error(HttpStatusCode.NotFound, 301, "no such device");
				return;
			}
			ReplyDevice(x, device, 200);
		}

		private static void ReplyDevice(Exchange x, JsonObject device, int status)
		{
			x.Reply(new JsonObject { [DeviceKey] = device.DeepClone() }, new JsonObject { [StatusKey] = status });
		}

		/// <summary>
		/// Finds the user the client names by id (under the same key as a request id), or creates one,
		/// and opens a session for it.
		/// </summary>
		private void Authenticate(Exchange x, string gameId)
		{
			JsonNode body = x.Body;
			JsonObject sent = body?[UserKey] as JsonObject;
			string userId = (string)sent?[IdKey];
			if (userId == null || !users.TryGetValue(userId, out JsonObject user))
			{
				int number = ++counter;
				user = new JsonObject { ["id"] = "user-" + number, [LoginKey] = "player" + number };
				users[(string)user["id"]] = user;
			}
			UserAuthenticated(gameId, user);
			if (devices.TryGetValue(gameId + "\n" + (string)body?[DeviceKey]?["device_id"], out JsonObject device) && (string)device["state"] == CreatedState)
			{
				device.Remove("state");
			}
			JsonObject reply = new JsonObject
			{
				["client_id"] = Guid.NewGuid().ToString("N"),
				["client_token"] = Guid.NewGuid().ToString("N"),
				["expires_in"] = 3600,
				[UserKey] = user.DeepClone(),
			};
			StartBalance(gameId, (string)user["id"]);
			AddBalance((string)user["id"], reply);
			x.Reply(reply);
		}

		/// <summary>
		/// One request and its answer. Every answer is the envelope the client requires: the reply
		/// type (prefix + the request's name) and the request id, with the payload under "body".
		/// </summary>
		private sealed partial class Exchange
		{
			private readonly HttpListenerContext context;

			public Exchange(HttpListenerContext context)
			{
				this.context = context;
				using (MemoryStream buffer = new MemoryStream())
				{
					context.Request.InputStream.CopyTo(buffer);
					RequestBytes = buffer.ToArray();
				}
				Mac = context.Request.Headers[MacHeader];
			}

			private JsonNode body;

			public byte[] RequestBytes { get; }
			public string Mac { get; }

			/// <summary>The request's JSON, parsed once, when a route first asks for it.</summary>
			public JsonNode Body => body ?? (body = RequestBytes.Length > 0 ? JsonNode.Parse(RequestBytes) : null);

			public void Reply(JsonNode body, JsonObject envelope = null)
			{
				envelope = envelope ?? new JsonObject();
				envelope["body"] = body;
				Send(HttpStatusCode.OK, envelope);
			}

			/// <summary>An error reply; a detail (flags that refine the error code) goes with it when not 0.</summary>
			public void Error(HttpStatusCode status, int errorCode, string message, int detail = 0)
			{
				JsonObject envelope = new JsonObject { ["error"] = message, ["error_code"] = errorCode };
				if (detail != 0)
				{
					envelope["error_detail"] = detail;
				}
				Send(status, envelope);
			}

			private void Send(HttpStatusCode status, JsonObject envelope)
			{
				envelope[TypeKey] = ReplyPrefix + context.Request.Headers[TypeKey];
				envelope[IdKey] = context.Request.Headers[IdKey];
				Send(status, Encoding.UTF8.GetBytes(envelope.ToJsonString()), "application/json");
			}

			/// <summary>A reply of raw bytes (no envelope), such as a picture.</summary>
			public void Send(HttpStatusCode status, byte[] bytes, string contentType)
			{
				context.Response.StatusCode = (int)status;
				context.Response.ContentType = contentType;
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}
	}
}
