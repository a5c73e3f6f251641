namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A state of the session depending on the fact the device and user has been registered or not.
	/// The pridavex.cm.1 specify a request as been made with device id and the response as a userUid set.
	/// </summary>
	public enum SessionStatus
	{
		/// <summary>
		/// No session has been detected.
		/// </summary>
		Expired,

		/// <summary>
		/// Session is in the authenticating process.
		/// </summary>
		Authenticating,

		/// <summary>
		/// Session is up and running with an authenticated user and a registered device.
		/// </summary>
		Authenticated
	}
}
