using System;
using Pridavex.GarneMex.API;

/// <summary>
/// Library-wide defaults.
/// </summary>
internal static class PridavexManager
{
	/// <summary>
	/// The user agent the default endpoints send, e.g. "Pridavex.GarneMex/2.0.0 (XNA; Unix 6.8.0)".
	/// ConfigurationBuilder keeps it as its user agent when the game sets none.
	/// </summary>
	internal static readonly string DefaultUserAgent =
		"Pridavex.GarneMex/" + Constants.ClientVersion + " (" + Constants.ClientPlatform + "; " + Environment.OSVersion.VersionString + ")";
}
