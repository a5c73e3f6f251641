namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// The status of the device, specifying if the current device has been properly registered or not with the status verified and therefore, the user is authenticated.
	/// </summary>
	public enum DeviceState
	{
		/// <summary>
		/// Indefined status.
		/// </summary>
		Unknown,

		/// <summary>
		/// When there is no volume corresponding to this device on the server. It is the case when a userUid is set.
		/// </summary>
		Freed,

		/// <summary>
		/// When there is volume corresponding to the device on the server and a valid user is attached to this device.
		/// </summary>
		Failed,

		/// <summary>
		/// Verified, the device has been verifed after a registration process.
		/// </summary>
		Verified = 200,

		/// <summary>
		/// Created, the device has been created after a registration process.
		/// </summary>
		Created = 201
				
	}
}
