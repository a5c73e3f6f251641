// Stand-in for the game-services server's users: the user search (by the criteria the request
// writes, over the users that sessions created), the update of a user's picture or image source
// (with the server's type and size checks), and the pictures it keeps, served at the user's image
// URL. The largest picture a game takes (max_image_bytes) comes from the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private static readonly string UserListKey = Token(-1558460768);
		private const string SearchFeatureKey = "feature";
		private static readonly string EmailKey = Token(-1558469192);
		private static readonly string LoginStartKey = Token(-1558455601);
		private static readonly string PlayedGameKey = Token(-1558455535);
		private static readonly string ImageKey = Token(-1558470140);
		private static readonly string ImageUrlKey = Token(-1558468094);
		private static readonly string ImageSourceKey = Token(-1558477817);
		private static readonly string ImageDataKey = Token(-1558472158);
		private const string ImagePath = "/image/";
		private const int UserInvalidArguments = 300;
		private const int ImageTooLarge = 1 << 5;
		private const int UnsupportedMimeType = 1 << 6;

		private readonly Dictionary<string, HashSet<string>> players = new Dictionary<string, HashSet<string>>();
		private readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();

		partial void AddUserRoutes()
		{
			routes.Add(UserRoute);
		}

		partial void UserAuthenticated(string gameId, JsonObject user)
		{
			if (!players.TryGetValue(gameId, out HashSet<string> ids))
			{
				players[gameId] = ids = new HashSet<string>();
			}
			ids.Add((string)user["id"]);
		}

		private bool UserRoute(Exchange x, string gameId, string rest)
		{
			if (rest == UsersPath)
			{
				SearchUsers(x, gameId);
				return true;
			}
			if (rest.StartsWith(ImagePath, StringComparison.Ordinal) && images.TryGetValue(gameId + rest, out byte[] picture))
			{
				x.Send(HttpStatusCode.OK, picture, "image/jpeg");
				return true;
			}
			if (!rest.StartsWith(UsersPath, StringComparison.Ordinal) || !users.TryGetValue(rest.Substring(UsersPath.Length), out JsonObject user))
			{
				return false;
			}
			JsonObject image = x.Body?[UserKey]?[ImageKey] as JsonObject;
			if (image == null)
			{
				return false;
			}
			UpdateImage(x, gameId, user, image);
			return true;
		}

		/// <summary>
		/// With a search list, a user matches when every feature criterion holds (the body is read as a
		/// document, since one key may carry a value and a condition); without one, the game's users
		/// whose login or e-mail starts with the query match. The range's length plus one user are
		/// answered, so the client sees that there are more.
		/// </summary>
		private void SearchUsers(Exchange x, string gameId)
		{
			using (JsonDocument document = JsonDocument.Parse(x.RequestBytes))
			{
				JsonElement body = document.RootElement;
				IEnumerable<JsonObject> found = users.Values;
				if (body.TryGetProperty(SearchListKey, out JsonElement searchList))
				{
					foreach (JsonProperty criterion in Criteria(searchList))
					{
						Func<JsonObject, bool> test = Criterion(criterion);
						if (test == null)
						{
							x.Error((HttpStatusCode)422, 0, "unknown search criterion " + criterion.Name);
							return;
						}
						found = found.Where(test).ToList();
					}
				}
				else
				{
					string query = body.GetProperty("query").GetString();
					found = found.Where(user => Played(user, gameId) && (StartsWith(user, LoginKey, query) || StartsWith(user, EmailKey, query)));
				}
				found = Page(found.OrderBy(user => (string)user[LoginKey], StringComparer.Ordinal), x.Body);
				JsonArray list = new JsonArray(found.Select(user => (JsonNode)user.DeepClone()).ToArray());
				x.Reply(new JsonObject { [UserKey] = new JsonObject { [UserListKey] = list } });
			}
		}

		private static IEnumerable<JsonProperty> Criteria(JsonElement searchList)
		{
			if (searchList.TryGetProperty("search", out JsonElement search) && search.TryGetProperty("query", out JsonElement query) && query.TryGetProperty(SearchFeatureKey, out JsonElement feature))
			{
				return feature.EnumerateObject();
			}
			return Enumerable.Empty<JsonProperty>();
		}

		/// <summary>
		/// A login or e-mail equals its text, or is set or not set by its condition; the login-start
		/// term is a prefix of the login; the game term names a game the user played. Others are unknown.
		/// </summary>
		private Func<JsonObject, bool> Criterion(JsonProperty criterion)
		{
			if (criterion.Name == LoginKey || criterion.Name == EmailKey)
			{
				if (criterion.Value.ValueKind == JsonValueKind.Object)
				{
					bool isNull = criterion.Value.GetProperty("is_null").GetBoolean();
					return user => string.IsNullOrEmpty((string)user[criterion.Name]) == isNull;
				}
				string text = criterion.Value.GetString();
				return user => string.Equals((string)user[criterion.Name], text, StringComparison.OrdinalIgnoreCase);
			}
			if (criterion.Name == LoginStartKey)
			{
				string text = criterion.Value.GetString();
				return user => StartsWith(user, LoginKey, text);
			}
			if (criterion.Name == PlayedGameKey)
			{
				string game = criterion.Value.GetString();
				return user => Played(user, game);
			}
			return null;
		}

		private bool Played(JsonObject user, string gameId)
		{
			return players.TryGetValue(gameId, out HashSet<string> ids) && ids.Contains((string)user["id"]);
		}

		private static bool StartsWith(JsonObject user, string key, string text)
		{
			string value = (string)user[key];
			return value != null && value.StartsWith(text, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Sets the user's image source; with picture data, the picture must be a JPEG no larger than
		/// the game takes (else 409 with the detail mask), and the user gets a new URL where it is
		/// served. The answer is the user as the server now has it.
		/// </summary>
		private void UpdateImage(Exchange x, string gameId, JsonObject user, JsonObject sent)
		{
			byte[] picture = Picture((string)sent[ImageDataKey]);
			if (picture != null)
			{
				int refused = (picture.Length < 3 || picture[0] != 0xFF || picture[1] != 0xD8 || picture[2] != 0xFF ? UnsupportedMimeType : 0)
					| (picture.Length > ((int?)games[gameId]["max_image_bytes"] ?? int.MaxValue) ? ImageTooLarge : 0);
				if (refused != 0)
				{
					x.Error(HttpStatusCode.Conflict, UserInvalidArguments, "the picture is refused", refused);
					return;
				}
			}
			if (!(user[ImageKey] is JsonObject image))
			{
				user[ImageKey] = image = new JsonObject();
			}
			if (picture != null)
			{
				string path = ImagePath + user["id"] + "-" + (++counter) + ".jpg";
				images[gameId + path] = picture;
				image[ImageUrlKey] = BaseUrl + GamePath + gameId + path;
			}
			image[ImageSourceKey] = sent[ImageSourceKey]?.DeepClone();
			x.Reply(new JsonObject { [UserKey] = user.DeepClone() });
		}

		/// <summary>The picture sent as base64 text (none without text; no bytes when it is not base64).</summary>
		private static byte[] Picture(string data)
		{
			if (data == null)
			{
				return null;
			}
			try
			{
				return Convert.FromBase64String(data);
			}
			catch (FormatException)
			{
				return new byte[0];
			}
		}
	}
}
