using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// A sign-in in the browser that ends on a return page: the browser is sent to the sign-in page
/// (authorizeUrl with the parameters and the permissions asked for, plus the return page it is to
/// come back to), and the sign-in ends when the browser reaches the return page (returnUrl with
/// the return parameters). There the page's query or fragment is read as NetworkRequest does:
/// "access_token" (with "secret" and "identifier") is a success, "error" a failure, and a return
/// without either means the user cancelled. Addresses that are not absolute are taken relative to
/// the server's address (PRIDAVEX_SERVER_URL), whose stand-in page runs the sign-in.
/// </summary>
internal sealed class SocialNetworkRequest : NetworkRequest
{
	/// <summary>
	/// Parameter of the sign-in page that names the return page.
	/// </summary>
	internal const string ReturnParameter = "redirect_uri";

	private readonly Dictionary<string, string> parameters;
	private readonly string returnUrl;
	private readonly Dictionary<string, string> returnParameters;

	internal SocialNetworkRequest(SocialNetwork provider, string authorizeUrl, Dictionary<string, string> parameters, string returnUrl, Dictionary<string, string> returnParameters, string[] permissions, EventHandler<ActionEventArgs> actionHandler)
		: base(provider, authorizeUrl, permissions)
	{
		if (string.IsNullOrEmpty(authorizeUrl))
		{
			throw new ArgumentNullException("authorizeUrl");
		}
		if (string.IsNullOrEmpty(returnUrl))
		{
			throw new ArgumentNullException("returnUrl");
		}
		this.parameters = parameters ?? new Dictionary<string, string>();
		this.returnUrl = returnUrl;
		this.returnParameters = returnParameters ?? new Dictionary<string, string>();
		if (actionHandler != null)
		{
			this.AddActionHandler(actionHandler);
		}
	}

	/// <summary>
	/// The return page with its parameters, as an absolute address.
	/// </summary>
	internal string GetReturnPage()
	{
		return NetworkRequest.BuildUrl(SocialNetworkRequest.ResolveUrl(this.returnUrl), SocialNetworkRequest.Escape(this.returnParameters));
	}

	/// <summary>
	/// Opens the sign-in page in the browser; without a browser the sign-in fails.
	/// </summary>
	public override void Start()
	{
		this.SetAuthenticationState(AuthenticationState.Started);
		if (this.GetBrowser() == null)
		{
			this.SetAuthenticationState(new AuthStateEventArgs(AuthenticationState.Failed, this.GetProvider(), null, null, null, "no browser"));
			return;
		}
		Dictionary<string, string> query = SocialNetworkRequest.Escape(this.parameters);
		if (this.GetPermissions().Length > 0)
		{
			query[StringTable.Get(-1558452154)] = Uri.EscapeDataString(string.Join(",", this.GetPermissions()));
		}
		query[SocialNetworkRequest.ReturnParameter] = Uri.EscapeDataString(this.GetReturnPage());
		this.SetAuthenticationState(AuthenticationState.Authenticating);
		this.GetBrowser().NavigateTo(NetworkRequest.BuildUrl(SocialNetworkRequest.ResolveUrl(this.GetAuthorizeUrl()), query));
	}

	/// <summary>
	/// Pages before the return page are steps of the sign-in and are left alone.
	/// </summary>
	protected override void HandleNavigation(WebBrowserEventArgs args)
	{
		Uri returnPage = new Uri(SocialNetworkRequest.ResolveUrl(this.returnUrl));
		if (!string.Equals(args.Url.GetLeftPart(UriPartial.Path), returnPage.GetLeftPart(UriPartial.Path), StringComparison.OrdinalIgnoreCase))
		{
			return;
		}
		base.HandleNavigation(args);
		AuthenticationState state = this.GetAuthenticationState();
		if (state != AuthenticationState.Success && state != AuthenticationState.Failed)
		{
			this.SetAuthenticationState(AuthenticationState.Cancelled);
		}
		// The sign-in is over; the browser's navigations are no longer followed.
		this.SetBrowser(null);
	}

	private static Dictionary<string, string> Escape(Dictionary<string, string> values)
	{
		Dictionary<string, string> escaped = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> value in values)
		{
			escaped[value.Key] = Uri.EscapeDataString(value.Value ?? string.Empty);
		}
		return escaped;
	}

	/// <summary>
	/// An absolute http(s) address stays as it is; any other is taken relative to the server.
	/// </summary>
	private static string ResolveUrl(string url)
	{
		return new ClientSettings().ResolveUrl(url);
	}
}
