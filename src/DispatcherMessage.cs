/// <summary>
/// Keys of the messages in Pridavex.GarneMex.API.Dispatcher.GetMessage.
/// </summary>
internal enum DispatcherMessage
{
	/// <summary>
	/// A configuration option was given a null or unsuitable value.
	/// </summary>
	InvalidConfigurationValue
}
