using Pridavex.GarneMex.API;

/// <summary>
/// The option names ConfigurationBuilder.SetOption and GetOption recognise (compared ignoring
/// case). The three platform names are the public constants of ConfigurationBuilder.
/// </summary>
internal static class ConfigurationOptionName
{
	/// <summary>Game metadata, a GameOptions instance.</summary>
	internal const string Metadata = "Metadata";

	/// <summary>Whether creating a new user is switched off (bool).</summary>
	internal const string DisableUserCreation = "DisableUserCreation";

	/// <summary>The login the first user starts with.</summary>
	internal const string InitialUserLogin = "InitialUserLogin";

	/// <summary>Login credentials handed in by the game.</summary>
	internal const string LoginCredentials = "LoginCredentials";

	/// <summary>Reads the event dispatcher.</summary>
	internal const string UnityGameObject = ConfigurationBuilder.UnityGameObject;

	/// <summary>Reads a log provider without category.</summary>
	internal const string XnaGameObject = ConfigurationBuilder.XnaGameObject;

	/// <summary>Reads a log provider for the application frame.</summary>
	internal const string SilverlightPhoneApplicationFrame = ConfigurationBuilder.SilverlightPhoneApplicationFrame;
}
