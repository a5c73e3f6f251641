using System;
using System.Reflection;
using System.Text;
using Pridavex.GarneMex.API;

/// <summary>
/// The settings of a server endpoint. Its address comes from the environment variable
/// PRIDAVEX_SERVER_URL (for example "http://127.0.0.1:8642/"): scheme, host with port, and path
/// are taken from it when the settings are made. Nothing in the library names a server itself.
/// </summary>
internal sealed class ClientSettings : IHttpSettings
{
	/// <summary>
	/// The environment variable that names the server.
	/// </summary>
	internal const string ServerUrlVariable = "PRIDAVEX_SERVER_URL";

	private readonly string userAgent;
	private readonly string path;
	private string host;
	private bool useSsl;

	internal ClientSettings()
		: this(PridavexManager.DefaultUserAgent)
	{
	}

	internal ClientSettings(string userAgent)
	{
		this.userAgent = userAgent;
		this.path = "/";

		string serverUrl = Environment.GetEnvironmentVariable(ServerUrlVariable);
		Uri serverUri;
		if (!string.IsNullOrEmpty(serverUrl) && Uri.TryCreate(serverUrl.Trim(), UriKind.Absolute, out serverUri))
		{
			this.host = serverUri.Authority;
			this.useSsl = serverUri.Scheme == Uri.UriSchemeHttps;
			this.path = serverUri.AbsolutePath.EndsWith("/") ? serverUri.AbsolutePath : serverUri.AbsolutePath + "/";
		}
	}

	/// <summary>
	/// The name of the running application.
	/// </summary>
	public string GetAppId()
	{
		Assembly application = Assembly.GetEntryAssembly();
		return application != null ? application.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
	}

	public string GetUserAgent()
	{
		return this.userAgent;
	}

	/// <summary>
	/// "http[s]://host[:port]/path/", always ending in '/'. Throws when no server is set.
	/// </summary>
	public string GetBaseUrl()
	{
		if (string.IsNullOrEmpty(this.host))
		{
			throw new InvalidOperationException("No server address: set the environment variable " + ServerUrlVariable + " to the server's URL, e.g. http://127.0.0.1:8642/.");
		}
		return (this.useSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + "://" + this.host + this.path;
	}

	/// <summary>
	/// An uploader for url: an absolute URL is used as it is, a relative one (or none) is taken
	/// from the base URL.
	/// </summary>
	public IImageUploader CreateUploader(string url, Encoding encoding, string contentType, GameDescriptor game)
	{
		return new HttpRequestClient(ResolveUrl(url), encoding, contentType, game);
	}

	internal string ResolveUrl(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return GetBaseUrl();
		}
		Uri absolute;
		if (Uri.TryCreate(url, UriKind.Absolute, out absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
		{
			return url;
		}
		return GetBaseUrl() + url.TrimStart('/');
	}

	/// <summary>
	/// Resolves a named value of the application: "version" (the application's version), "name"
	/// (its name) or "agent" (the user agent). Other names give null.
	/// </summary>
	public string ResolveAppValue(string value)
	{
		switch ((value ?? string.Empty).ToLowerInvariant())
		{
			case "version":
				Assembly application = Assembly.GetEntryAssembly();
				Version version = application != null ? application.GetName().Version : null;
				return version != null ? version.ToString() : Constants.ClientVersion;
			case "name":
				return GetAppId();
			case "agent":
				return GetUserAgent();
			default:
				return null;
		}
	}

	public string Host()
	{
		return this.host;
	}

	public void Host(string host)
	{
		this.host = host;
	}

	public bool UseSsl()
	{
		return this.useSsl;
	}

	public void UseSsl(bool useSsl)
	{
		this.useSsl = useSsl;
	}
}
