using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Sends a message about a target (a score, user, game, challenge or achievement) to
	/// receivers: users of a social network or of the game, or e-mail addresses.
	/// </summary>
	public interface IMessageController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when a Send request succeeds.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IMessageController>> MessageSent;

#endregion

#region properties

		/// <summary>
		/// Gets the message to fill in: set its Target and Text and add its receivers, then Send.
		/// </summary>
		Message Message
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Sends a copy of Message as the session's user. The message needs a target and at least
		/// one receiver.
		/// </summary>
		void Send();

#endregion
	}
}
