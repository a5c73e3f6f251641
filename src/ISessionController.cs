using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Registers the device and authenticates the session. Every other request waits for it.
	/// </summary>
	public interface ISessionController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when a LoadSession request succeeds, after the session has been authenticated.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<ISessionController>> SessionLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the session of the client.
		/// </summary>
		Session Session
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Registers the device (after the licence was accepted where the game asks for it) and
		/// authenticates the session. The session is Authenticated when SessionLoaded is raised.
		/// </summary>
		void LoadSession();

#endregion
	}
}
