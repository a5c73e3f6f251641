/*
 * Handles the token step of a sign-in that first fetches a request token over HTTP and then sends
 * the browser to the sign-in page. When the token request ends, both handlers are detached and the
 * source is dropped. On success, the reply text is parsed as query pairs, the token and secret are
 * kept, and the browser is navigated with them. BuildSignatureBase forms the text to be signed
 * from the method, the URL and the sorted parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed partial class SocialAuthBrowser : NetworkRequest
{
	private string requestToken;
	private string requestTokenSecret;

	/// <summary>
	/// A failed token request detaches both handlers, drops the source and ends the sign-in as
	/// failed.
	/// </summary>
	private void OnRequestTokenFailed(object sender, HttpResponse response)
	{
		// New delegates for the same instance methods compare equal to ones built the same way, so
		// these calls can remove them.
		response.GetSource().RemoveCompletedHandler(new EventHandler<HttpResponse>(OnRequestTokenReceived));
		response.GetSource().RemoveFailedHandler(new EventHandler<HttpResponse>(OnRequestTokenFailed));
		SetSource(null);
		SetAuthenticationState(AuthenticationState.Failed);
	}

	private void OnRequestTokenReceived(object sender, HttpResponse response)
	{
		response.GetSource().RemoveCompletedHandler(new EventHandler<HttpResponse>(OnRequestTokenReceived));
		response.GetSource().RemoveFailedHandler(new EventHandler<HttpResponse>(OnRequestTokenFailed));
		SetSource(null);

		ActionEventArgs args = new ActionEventArgs(response.GetContent(), NetworkRequest.ParseQuery(response.GetContent()), GetProvider());
		OnActionReceived(args);
		// The action event is raised even without a browser; without one, the sign-in stops here
		// with its state unchanged.
		if (GetBrowser() == null)
		{
			return;
		}

		requestToken = args.GetValue(StringTable.Get(-1558452186));
		requestTokenSecret = args.GetValue(StringTable.Get(-1558452172));
		Log.WriteInfo(StringTable.Get(-1558452211) + requestToken);
		Log.WriteInfo(StringTable.Get(-1558452124));

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// The values are encoded here because BuildUrl appends values as given. Only the first
		// permission is sent, so at least one permission is needed.
		parameters.Add(StringTable.Get(-1558452186), UrlEncoder.Encode(requestToken));
		parameters.Add(StringTable.Get(-1558452154), UrlEncoder.Encode(GetPermissions()[0]));
		SetAuthenticationState(AuthenticationState.Authenticating);
		GetBrowser().NavigateTo(NetworkRequest.BuildUrl(GetAuthorizeUrl(), parameters));
	}

	private static string BuildSignatureBase(string method, string url, Dictionary<string, string> parameters)
	{
		if (string.IsNullOrEmpty(method))
		{
			throw new ArgumentNullException(StringTable.Get(-1558467367));
		}
		if (string.IsNullOrEmpty(url))
		{
			throw new ArgumentNullException(StringTable.Get(-1558468094));
		}
		// An empty parameter set is refused with ArgumentNullException, the same as a null one.
		if (parameters == null || parameters.Count == 0)
		{
			throw new ArgumentNullException(StringTable.Get(-1558450629));
		}

		StringBuilder signatureBase = new StringBuilder();
		StringBuilder query = new StringBuilder();
		signatureBase.Append(method.ToUpper());
		signatureBase.Append('&');
		signatureBase.Append(UrlEncoder.Escape(url));
		signatureBase.Append('&');

		List<string> keys = new List<string>(parameters.Keys);
		// Keys are ordered case-insensitively in the invariant culture, then joined as key=value
		// pairs separated by '&'.
		keys.Sort(StringComparer.InvariantCultureIgnoreCase);
		int count = 0;
		foreach (string key in keys)
		{
			if (count > 0)
			{
				query.Append('&');
			}
			query.Append(UrlEncoder.Escape(key));
			query.Append('=');
			query.Append(UrlEncoder.Escape(parameters[key]));
			count++;
		}

		// The joined query is escaped as a whole after each key and value was already escaped, so
		// that text is escaped twice. Example: POST, url u and {b:2, a:1} give "POST&" + Escape(u)
		// + "&" + Escape("a=1&b=2").
		signatureBase.Append(UrlEncoder.Escape(query.ToString()));
		Log.WriteInfo(StringTable.Get(-1558450677) + signatureBase.ToString());
		return signatureBase.ToString();
	}
}
