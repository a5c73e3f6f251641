using System;

/// <summary>
/// Text forms of dates and versions, and the factory of the default HTTP endpoints.
/// </summary>
internal static class DateFormatter
{
	/// <summary>
	/// A date in the text form the JSON writer gives it (DocumentWriter.Serialize), so a date
	/// written as text reads back like one written as a date.
	/// </summary>
	internal static string Format(DateTime value)
	{
		return DocumentWriter.Serialize(value);
	}

	/// <summary>
	/// Parses "major.minor[.build[.revision]]"; a null, empty or malformed text gives null.
	/// </summary>
	internal static Version ParseVersion(string value)
	{
		Version version;
		if (string.IsNullOrEmpty(value) || !Version.TryParse(value.Trim(), out version))
		{
			return null;
		}
		return version;
	}

	/// <summary>
	/// The main endpoint of a client: the server named by the environment variable
	/// PRIDAVEX_SERVER_URL, sending the given user agent.
	/// </summary>
	internal static IHttpConfiguration CreateHttpConfiguration(string userAgent, bool autoSubmit)
	{
		return new ClientSettings(string.IsNullOrEmpty(userAgent) ? PridavexManager.DefaultUserAgent : userAgent);
	}

	/// <summary>
	/// The main endpoint of a session built without one.
	/// </summary>
	internal static IHttpConfiguration CreateMainEndpoint()
	{
		return new ClientSettings();
	}

	/// <summary>
	/// The statistics endpoint of a session built without one; statistics go to the same server.
	/// </summary>
	internal static IHttpConfiguration CreateStatsEndpoint()
	{
		return new ClientSettings();
	}
}
