namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A status for the user's states in pridavex.cm.1
	/// </summary>
	public enum UserState
	{
		/// <summary>
		/// A request hasn't been sent to get back the user's state.
		/// </summary>
		Unknown,

		/// <summary>
		/// User's state is active.
		/// </summary>
		Active,

		/// <summary>
		/// User's state is passive.
		/// </summary>
		Passive,

		/// <summary>
		/// User's state is anonymous.
		/// </summary>
		Anonymous,

		/// <summary>
		/// User's state is pending.
		/// </summary>
		Pending,

		/// <summary>
		/// User's state is suspended.
		/// </summary>
		Suspended
	}
}
