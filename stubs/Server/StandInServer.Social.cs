// Stand-in for the social networks' sign-in and for the server's record of a user's network
// connections. It is no social network: its sign-in page asks only for a login and an answer
// (allow or cancel), and an allowed sign-in sends the browser back to the return page the library
// named, with a token that the stand-in issued for that login. The connection request
// (SocialConnectRequest) is accepted only with such a token, which it spends.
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
		private const string ReturnParameter = "redirect_uri";

		/// <summary>
		/// The networks' sign-in and return pages (as the library's network classes name them) and
		/// the key under which the library names the network in the connection request, in the order
		/// of their SocialProviderErrorDetailsMask flags (1 &lt;&lt; index).
		/// </summary>
		private static readonly string[][] SignIns =
		{
			new[] { Token(-1558448472), Token(-1558448483), Token(-1558449743) },
			new[] { "twitter/authorize", "twitter/return", "twitter" },
			new[] { "myspace/authorize", "myspace/return", "myspace" },
		};

		/// <summary>Issued and not yet spent tokens: the network key and the login that signed in.</summary>
		private readonly Dictionary<string, string[]> socialTokens = new Dictionary<string, string[]>();

		partial void AddSocialRoutes()
		{
			pages.Add(SignInPage);
			routes.Add((x, gameId, rest) =>
			{
				JsonObject login = x.Body?["login"] as JsonObject;
				if (!rest.StartsWith(UsersPath, StringComparison.Ordinal) || login == null)
				{
					return false;
				}
				ConnectSocialNetworks(x, login);
				return true;
			});
		}

		/// <summary>
		/// The sign-in page shows a form (login, allow or cancel) that sends its answer to the page's
		/// answer path; the answer sends the browser back to the return page, with a token when the
		/// sign-in was allowed. The return page itself is a plain page.
		/// </summary>
		private bool SignInPage(HttpListenerContext context, string path)
		{
			string[] signIn = SignIns.FirstOrDefault(s => path == s[0] || path == s[0] + "/answer" || path == s[1]);
			if (signIn == null)
			{
				return false;
			}
			string returnPage = context.Request.QueryString[ReturnParameter];
			if (path == signIn[1])
			{
				SendPage(context, "<html><body>signed in</body></html>");
			}
			else if (path == signIn[0])
			{
				SendPage(context, "<html><body><form action=\"/" + signIn[0] + "/answer\" method=\"get\">"
					+ "<input type=\"hidden\" name=\"" + ReturnParameter + "\" value=\"" + WebUtility.HtmlEncode(returnPage) + "\">"
					+ "<input type=\"text\" name=\"login\">"
					+ "<button type=\"submit\" name=\"answer\" value=\"allow\">Allow</button>"
					+ "<button type=\"submit\" name=\"answer\" value=\"cancel\">Cancel</button>"
					+ "</form></body></html>");
			}
			else
			{
				string login = context.Request.QueryString["login"];
				string back = returnPage;
				if (context.Request.QueryString["answer"] == "allow" && !string.IsNullOrEmpty(login))
				{
					string token = Guid.NewGuid().ToString("N");
					socialTokens[token] = new[] { signIn[2], login };
					back += "#access_token=" + token + "&identifier=" + Uri.EscapeDataString(login);
				}
				context.Response.Redirect(back);
				context.Response.Close();
			}
			return true;
		}

		private static void SendPage(HttpListenerContext context, string html)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(html);
			context.Response.ContentType = "text/html";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>
		/// { login: { id, &lt;network key&gt;: { access_token, secret, identifier } } }: a network sent
		/// with a token the stand-in issued for it is connected for the user (the token is spent),
		/// one sent without a token is disconnected. The reply is the user with its connections,
		/// each under its network key as { id, identifier }.
		/// </summary>
		private void ConnectSocialNetworks(Exchange x, JsonObject login)
		{
			if (!users.TryGetValue((string)login["id"] ?? string.Empty, out JsonObject user))
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such user");
				return;
			}
			foreach (string[] signIn in SignIns.Where(s => login[s[2]] is JsonObject))
			{
				string token = (string)login[signIn[2]]["access_token"];
				if (string.IsNullOrEmpty(token))
				{
					user.Remove(signIn[2]);
				}
				else if (socialTokens.TryGetValue(token, out string[] issued) && issued[0] == signIn[2])
				{
					socialTokens.Remove(token);
					user[signIn[2]] = new JsonObject { ["id"] = "connection-" + (++counter), ["identifier"] = issued[1] };
				}
				else
				{
					// 422 with 600 (ErrorCode.SocialProviderDisconnected) and the network's
					// SocialProviderErrorDetailsMask flag as the detail.
					x.Error((HttpStatusCode)422, 600, "the network did not issue this token", 1 << Array.IndexOf(SignIns, signIn));
					return;
				}
			}
			x.Reply(new JsonObject { [UserKey] = user.DeepClone() });
		}
	}
}
