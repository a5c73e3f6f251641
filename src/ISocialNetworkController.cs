using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Connects the session's user to a social network. The network's sign-in page runs in a web
	/// browser that the game supplies and shows or hides when BrowserStatusChanged says so.
	/// </summary>
	public interface ISocialNetworkController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when the browser should appear or disappear.
		/// </summary>
		event EventHandler<SocialNetworkBrowserEventArgs> BrowserStatusChanged;

		/// <summary>
		/// Raised when the connection to the network has been stored on the server.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<ISocialNetworkController>> SocialNetworkConnected;

#endregion

#region properties

		/// <summary>
		/// Gets the network of the last Connect call.
		/// </summary>
		SocialNetwork SocialNetwork
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Signs the session's user in to the network through the given browser and stores the
		/// connection on the server. A cancelled sign-in fails with
		/// StatusCode.SocialProviderConnectCancelled, a failed one with SocialProviderNotConnected.
		/// </summary>
		void Connect(SocialNetwork socialNetwork, IWebBrowser webBrowser);

#endregion
	}
}
