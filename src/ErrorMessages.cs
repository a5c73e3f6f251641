/// <summary>
/// Exception messages of ConfigurationBuilder.
/// </summary>
internal static class ErrorMessages
{
	/// <summary>
	/// Message used when a logging option is requested as another type.
	/// </summary>
	internal const string InvalidCast = "The option can only be read as an ILogProvider.";

	/// <summary>
	/// Message used when the client itself is passed as the dispatcher.
	/// </summary>
	internal const string InvalidDispatcherInstance = "A PridavexClient cannot be used as the dispatcher of a configuration.";

	internal const string MissingUpdatedGameVersion = "No game version is set; call SetGame before building the client.";
}
