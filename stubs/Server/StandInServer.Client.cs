// Stand-in for the game-services server's part in the client's own services: it serves the files
// that a caller stored with it (HttpRequest downloads through IHttpProvider), each with the status
// the caller chose, and lets a caller free a registered device, as the server does when a device is
// taken from its user; the device record then reports the freed state.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private const string FilePath = "/file/";
		private static readonly string FreedState = Token(-1558467792);

		private readonly Dictionary<string, ServedFile> files = new Dictionary<string, ServedFile>();

		/// <summary>
		/// Stores content to be served under the game's file path, answered with the given status;
		/// returns the file's address on this server.
		/// </summary>
		public string Serve(string gameId, string name, byte[] content, string contentType, int status = 200)
		{
			lock (state)
			{
				files[gameId + "\n" + name] = new ServedFile { Content = content, ContentType = contentType, Status = status };
			}
			return BaseUrl + GamePath + gameId + FilePath + Uri.EscapeDataString(name);
		}

		/// <summary>
		/// Marks the game's device with the given unique id freed; false when no such device is registered.
		/// </summary>
		public bool FreeDevice(string gameId, string uniqueId)
		{
			lock (state)
			{
				if (!devices.TryGetValue(gameId + "\n" + uniqueId, out JsonObject device))
				{
					return false;
				}
				device["state"] = FreedState;
				return true;
			}
		}

		partial void AddClientRoutes()
		{
			routes.Add((x, gameId, rest) =>
			{
				if (!rest.StartsWith(FilePath, StringComparison.Ordinal))
				{
					return false;
				}
				if (!files.TryGetValue(gameId + "\n" + Uri.UnescapeDataString(rest.Substring(FilePath.Length)), out ServedFile file))
				{
					x.Error(HttpStatusCode.NotFound, 0, "no such file");
					return true;
				}
				x.Send((HttpStatusCode)file.Status, file.Content, file.ContentType);
				return true;
			});
		}

		private sealed class ServedFile
		{
			public byte[] Content;
			public string ContentType;
			public int Status;
		}
	}
}
