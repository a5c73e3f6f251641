using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Manages the challenge of the session's user: creates one with a stake (see IStakeProvider)
	/// and accepts one. The current challenge is Session.Challenge.
	/// </summary>
	public interface IChallengeController : IRequestController, IStakeProvider
	{
#region events

		/// <summary>
		/// Raised when an AcceptChallenge request succeeds, after Challenge has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IChallengeController>> ChallengeAccepted;

#endregion

#region properties

		/// <summary>
		/// Gets the challenge last created or accepted.
		/// </summary>
		Challenge Challenge
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Creates a challenge of the session's user against the contestant (null for anyone) in
		/// the given mode and level, played for the stake. It becomes the session's challenge.
		/// </summary>
		Challenge CreateChallenge(Money stake, User contestant, int mode, int level);

		/// <summary>
		/// Accepts the challenge for the session's user.
		/// </summary>
		void AcceptChallenge(Challenge challenge);

#endregion
	}
}
