using System;
using System.Collections.Generic;
using System.Text;
using Pridavex.GarneMex.API.Model;

internal abstract partial class NetworkRequest
{
	protected void OnNavigated(object sender, WebBrowserEventArgs args)
	{
		// Navigations from any other or replaced browser, or without a URL, are ignored.
		if (GetBrowser() != null && sender == GetBrowser() && args != null && args.Url != null)
		{
			Log.WriteInfo(string.Concat(StringTable.Get(-1558451338), args.Url, StringTable.Get(-1558471006)));
			HandleNavigation(args);
		}
	}

	private SocialNetwork provider;
	private string authorizeUrl;
	private string[] permissions = new string[0];
	private IWebBrowser browser;
	private IImageUploader source;
	private AuthenticationState authenticationState = AuthenticationState.Initialized;
	private EventHandler<AuthStateEventArgs> stateChanged;
	private EventHandler<ActionEventArgs> actionReceived;

	protected NetworkRequest()
	{
	}

	/// <summary>
	/// A sign-in with provider: the browser is sent to authorizeUrl, asking for permissions.
	/// </summary>
	protected NetworkRequest(SocialNetwork provider, string authorizeUrl, string[] permissions)
	{
		this.provider = provider;
		this.authorizeUrl = authorizeUrl;
		this.permissions = permissions ?? new string[0];
	}

	public SocialNetwork GetProvider()
	{
		return provider;
	}

	protected string GetAuthorizeUrl()
	{
		return authorizeUrl;
	}

	protected string[] GetPermissions()
	{
		return permissions;
	}

	public IWebBrowser GetBrowser()
	{
		return browser;
	}

	/// <summary>
	/// The browser the sign-in shows its pages in; its navigations are followed from here on.
	/// </summary>
	public void SetBrowser(IWebBrowser value)
	{
		if (browser != null)
		{
			browser.Navigated -= OnNavigated;
		}
		browser = value;
		if (browser != null)
		{
			browser.Navigated += OnNavigated;
		}
	}

	/// <summary>
	/// The HTTP exchange in progress, if any.
	/// </summary>
	protected IImageUploader GetSource()
	{
		return source;
	}

	protected void SetSource(IImageUploader value)
	{
		source = value;
	}

	public AuthenticationState GetAuthenticationState()
	{
		return authenticationState;
	}

	public void AddStateChangedHandler(EventHandler<AuthStateEventArgs> handler)
	{
		stateChanged += handler;
	}

	public void RemoveStateChangedHandler(EventHandler<AuthStateEventArgs> handler)
	{
		stateChanged -= handler;
	}

	public void AddActionHandler(EventHandler<ActionEventArgs> handler)
	{
		actionReceived += handler;
	}

	protected void SetAuthenticationState(AuthenticationState value)
	{
		SetAuthenticationState(new AuthStateEventArgs(value, provider));
	}

	protected void SetAuthenticationState(AuthStateEventArgs args)
	{
		authenticationState = args.GetState();
		EventDispatch.Raise<AuthStateEventArgs>(stateChanged, this, args);
	}

	protected virtual void OnActionReceived(ActionEventArgs args)
	{
		EventDispatch.Raise<ActionEventArgs>(actionReceived, this, args);
	}

	/// <summary>
	/// Opens the provider's sign-in page in the browser, asking for the permissions; without a
	/// browser or a sign-in page the sign-in fails.
	/// </summary>
	public virtual void Start()
	{
		SetAuthenticationState(AuthenticationState.Started);
		if (GetBrowser() == null || string.IsNullOrEmpty(GetAuthorizeUrl()))
		{
			SetAuthenticationState(new AuthStateEventArgs(AuthenticationState.Failed, provider, null, null, null, "no browser or sign-in page"));
			return;
		}
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		if (GetPermissions().Length > 0)
		{
			parameters.Add(StringTable.Get(-1558452154), Uri.EscapeDataString(string.Join(",", GetPermissions())));
		}
		SetAuthenticationState(AuthenticationState.Authenticating);
		GetBrowser().NavigateTo(BuildUrl(GetAuthorizeUrl(), parameters));
	}

	/// <summary>
	/// Reads a page the browser reached: a query or fragment with "access_token" ends the sign-in
	/// with that token ("secret" and "identifier" go with it), one with "error" fails it. Other
	/// pages are steps of the sign-in and are left alone.
	/// </summary>
	protected virtual void HandleNavigation(WebBrowserEventArgs args)
	{
		string query = args.Url.Query;
		if (!string.IsNullOrEmpty(args.Url.Fragment))
		{
			query = string.IsNullOrEmpty(query) ? args.Url.Fragment : query + "&" + args.Url.Fragment.TrimStart('#');
		}
		IDictionary<string, string> values = ParseQuery(query);
		string value;
		if (values.TryGetValue("access_token", out value))
		{
			string secret;
			string identifier;
			values.TryGetValue("secret", out secret);
			values.TryGetValue("identifier", out identifier);
			SetAuthenticationState(AuthenticationState.Authenticated);
			OnActionReceived(new ActionEventArgs(query, values, provider));
			SetAuthenticationState(new AuthStateEventArgs(AuthenticationState.Success, provider, value, secret, identifier, null));
		}
		else if (values.TryGetValue("error", out value))
		{
			SetAuthenticationState(new AuthStateEventArgs(AuthenticationState.Failed, provider, null, null, null, value));
		}
	}

	/// <summary>
	/// url with the parameters appended as a query ("?" or "&amp;" first). Keys are escaped here;
	/// values are taken as the caller escaped them.
	/// </summary>
	public static string BuildUrl(string url, Dictionary<string, string> parameters)
	{
		StringBuilder builder = new StringBuilder(url ?? string.Empty);
		char separator = builder.ToString().IndexOf('?') >= 0 ? '&' : '?';
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> parameter in parameters)
			{
				builder.Append(separator).Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(parameter.Value ?? string.Empty);
				separator = '&';
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// The name=value pairs of a query text ("a=1&amp;b=2", with or without a leading '?' or '#'),
	/// unescaped; a name without '=' has an empty value.
	/// </summary>
	public static IDictionary<string, string> ParseQuery(string content)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(content))
		{
			return values;
		}
		foreach (string pair in content.TrimStart('?', '#').Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int equals = pair.IndexOf('=');
			string key = Uri.UnescapeDataString((equals < 0 ? pair : pair.Substring(0, equals)).Replace('+', ' '));
			string value = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
			values[key] = value;
		}
		return values;
	}
}
