/*
 * Tests connecting social networks through a scripted browser against the StandIn server: a
 * successful sign-in, connection state seen in the same and in a restored session, and sign-ins
 * ended by cancelling, by a network error or by an unknown token. Connect drives each sign-in and
 * records the BrowserStatus sequence. SignInBrowser fetches pages on a worker thread, follows
 * redirects itself, raises Navigated on each final page and fills forms from its preset answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;

public class SocialTests
{
	[Fact]
	public void UserConnectsThroughSignInPage()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			SignInBrowser browser = new SignInBrowser("login", "ann", "answer", "allow");
			ISocialNetworkController controller = Connect(client, SocialNetwork.Twitter, browser, out List<BrowserStatus> statuses);
			Assert.Null(controller.Error);
			Assert.Equal(SocialNetwork.Twitter, controller.SocialNetwork);
			// The browser is shown once and then hidden once, with no other status between.
			Assert.Equal(new[] { BrowserStatus.ShouldAppear, BrowserStatus.ShouldDisappear }, statuses);
			Assert.True(client.Status.IsConnectedToTwitter);
			Assert.False(client.Status.IsConnectedToFacebook);
		}
	}

	[Fact]
	public void NetworksReportTheirStateAlsoInRestoredSession()
	{
		using (StandIn standIn = new StandIn())
		{
			using (PridavexClient first = StandIn.Client())
			{
				StandIn.Authenticate(first, true);
				ISocialNetworkProvider provider = first.CreateSocialNetworkProvider();
				// The provider lists the three networks in this order, and none is connected
				// before any sign-in.
				Assert.Equal(new[] { SocialNetwork.Facebook, SocialNetwork.Twitter, SocialNetwork.MySpace }, provider.SocialNetworks.Select(n => n.Type));
				Assert.DoesNotContain(provider.SocialNetworks, n => n.IsConnected);
				Connect(first, SocialNetwork.Facebook, new SignInBrowser("login", "bob", "answer", "allow"), out _);
				Assert.True(provider.GetSocialNetwork(SocialNetwork.Facebook).IsConnected);
				Assert.False(provider.GetSocialNetwork(SocialNetwork.MySpace).IsConnected);
			}
			using (PridavexClient second = StandIn.Client())
			{
				// The Facebook connection made by the first client is read back from the shared
				// stored state.
				Assert.True(second.CreateSocialNetworkProvider().GetSocialNetwork(SocialNetwork.Facebook).IsConnected);
				Assert.True(second.Status.IsConnected(SocialNetwork.Facebook));
				Assert.False(second.Status.IsConnectedToTwitter);
			}
		}
	}

	[Fact]
	public void CancelledOrRefusedSignInLeavesNetworkUnconnected()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = StandIn.Client())
		{
			StandIn.Authenticate(client, true);
			ISocialNetworkController cancelled = Connect(client, SocialNetwork.MySpace, new SignInBrowser("login", "cy", "answer", "cancel"), out List<BrowserStatus> statuses);
			Assert.Equal(StatusCode.SocialProviderConnectCancelled, cancelled.Error.Status);
			Assert.Equal(BrowserStatus.ShouldDisappear, statuses.Last());

			// The network answers the sign-in with an error: the sign-in fails and the browser goes.
			ISocialNetworkController failed = Connect(client, SocialNetwork.MySpace, new SignInBrowser("error", "access_denied"), out statuses);
			Assert.Equal(StatusCode.SocialProviderNotConnected, failed.Error.Status);
			Assert.Equal(BrowserStatus.ShouldDisappear, statuses.Last());

			// The browser comes back with a token that the network never issued.
			ISocialNetworkController refused = Connect(client, SocialNetwork.MySpace, new SignInBrowser("access_token", "forged", "identifier", "cy"), out _);
			Assert.Equal(StatusCode.IncompatibleParameters, refused.Error.Status);
			Assert.Equal(ErrorCode.SocialProviderDisconnected, refused.Error.ErrorCode);
			Assert.Equal(SocialProviderErrorDetailsMask.MySpace, (SocialProviderErrorDetailsMask)refused.Error.ErrorDetail);
			Assert.False(client.Status.IsConnectedToMySpace);
			Assert.False(client.CreateSocialNetworkProvider().GetSocialNetwork(SocialNetwork.MySpace).IsConnected);
		}
	}

	/// <summary>Connects the network through the browser and waits for the outcome.</summary>
	private static ISocialNetworkController Connect(PridavexClient client, SocialNetwork network, SignInBrowser browser, out List<BrowserStatus> statuses)
	{
		// Statuses are collected under a lock because the events may come from the browser's
		// worker thread while the test thread waits.
		List<BrowserStatus> seen = new List<BrowserStatus>();
		ISocialNetworkController controller = client.CreateSocialNetworkController();
		ManualResetEventSlim disappeared = new ManualResetEventSlim();
		ManualResetEventSlim ended = new ManualResetEventSlim();
		controller.BrowserStatusChanged += (sender, e) =>
		{
			Assert.Same(browser, e.WebBrowser);
			lock (seen)
			{
				seen.Add(e.Status);
			}
			if (e.Status == BrowserStatus.ShouldDisappear)
			{
				disappeared.Set();
			}
		};
		controller.SocialNetworkConnected += (sender, e) => ended.Set();
		controller.RequestFailed += (sender, e) => ended.Set();
		controller.RequestCancelled += (sender, e) => ended.Set();
		controller.Connect(network, browser);
		// Both the end of the request and ShouldDisappear are awaited, since either may come
		// first; && skips the second wait once the first has timed out.
		Assert.True(ended.Wait(TimeSpan.FromSeconds(20)) && disappeared.Wait(TimeSpan.FromSeconds(20)), "the sign-in did not end");
		statuses = seen;
		return controller;
	}

	/// <summary>
	/// The game's browser: it loads each page, follows redirects, tells where it arrived, and
	/// answers a page's form with the user's answers. Answers with an access token or an error skip
	/// the form and return to the form's return page with them.
	/// </summary>
	private sealed class SignInBrowser : IWebBrowser
	{
		/// <summary>
		/// The handler does not follow redirects, so Open can follow them itself and raise
		/// Navigated only on the page where it stops.
		/// </summary>
		private readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
		private readonly Dictionary<string, string> answers = new Dictionary<string, string>();

		public SignInBrowser(params string[] answers)
		{
			// Arguments are read as key-value pairs, and a later duplicate key replaces an earlier
			// one; an odd count throws IndexOutOfRangeException on the last key.
			for (int i = 0; i < answers.Length; i += 2)
			{
				this.answers[answers[i]] = answers[i + 1];
			}
		}

		public event EventHandler<WebBrowserEventArgs> Navigated;

		public object Object => this;

		public void NavigateTo(string url)
		{
			// Returns at once; Open blocks on each request, so it runs on the thread pool.
			Task.Run(() => Open(new Uri(url)));
		}

		private void Open(Uri url)
		{
			HttpResponseMessage reply = http.GetAsync(url).Result;
			if (reply.Headers.Location != null)
			{
				Open(new Uri(url, reply.Headers.Location));
				return;
			}
			string page = reply.Content.ReadAsStringAsync().Result;
			// Navigated is raised for the page reached after all redirects, with that page's URL.
			Navigated?.Invoke(this, new WebBrowserEventArgs(this, url, null));
			Match form = Regex.Match(page, "<form action=\"([^\"]*)\"");
			if (!form.Success)
			{
				return;
			}
			// Hidden inputs become the form's fields, with values HTML-decoded; a name repeated in
			// the page makes ToDictionary throw.
			Dictionary<string, string> fields = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\"")
				.ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
			if (answers.ContainsKey("access_token") || answers.ContainsKey("error"))
			{
				// An answer with an access token or an error goes straight to the form's
				// redirect_uri with the answers in the fragment, e.g.
				// redirect_uri#error=access_denied.
				Open(new Uri(fields["redirect_uri"] + "#" + Query(answers)));
				return;
			}
			foreach (KeyValuePair<string, string> answer in answers)
			{
				fields[answer.Key] = answer.Value;
			}
			// Answers add to or replace the hidden fields, and the form is sent as a GET to its
			// action resolved against the page URL; answers login ann and answer allow add
			// login=ann and answer=allow to that query.
			Open(new Uri(url, form.Groups[1].Value + "?" + Query(fields)));
		}

		private static string Query(Dictionary<string, string> values)
		{
			// Keys and values are escaped with Uri.EscapeDataString and joined by &, so a value "a
			// b" is sent as a%20b.
			return string.Join("&", values.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value)));
		}
	}
}
