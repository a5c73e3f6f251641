using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Common surface of every controller that PridavexClient creates. A controller runs its
	/// requests asynchronously; a failed or cancelled request is reported through RequestFailed or
	/// RequestCancelled, and Error then holds the reason.
	/// </summary>
	public interface IRequestController
	{
#region events

		/// <summary>
		/// Raised when a request of the controller failed. Error holds the reason.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IRequestController>> RequestFailed;

		/// <summary>
		/// Raised when a request of the controller was cancelled. Error holds the reason.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IRequestController>> RequestCancelled;

#endregion

#region properties

		/// <summary>
		/// Gets the error of the last request, or null when it succeeded or none has run yet.
		/// </summary>
		PridavexError Error
		{
			get;
		}

#endregion
	}
}
