namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// This provides a way to know whether a user is connected or not to a social provider e.g. Faceboo, Twitter...
	/// </summary>
	public interface IMessageReceiver
	{
		/// <summary>
		/// Gets the unique id of the social provider e.g. a user id for Facebook.
		/// </summary>
		string ID
		{
			// An empty or invalid ID corresponds to the MessageReceiverMissing family of status
			// codes.
			get;
		}

		/// <summary>
		/// Checks if the user is connected to the social provider.
		/// </summary>
		bool IsConnected
		{
			get;
		}
	}
}
