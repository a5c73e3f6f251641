namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// The library's own message table for configuration errors. ConfigurationBuilder calls
	/// Dispatcher.GetMessage(DispatcherMessage.X) while it also imports System.Windows.Threading for
	/// the platform's Dispatcher; a type of this namespace is found before the imported one, so the
	/// call binds here. The platform type is always written with its full name.
	/// </summary>
	internal static class Dispatcher
	{
		internal static string GetMessage(DispatcherMessage message)
		{
			switch (message)
			{
				case DispatcherMessage.InvalidConfigurationValue:
					return "The value given for this configuration option is not valid.";
				default:
					return message.ToString();
			}
		}
	}
}
