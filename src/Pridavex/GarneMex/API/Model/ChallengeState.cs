namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Define the state of a game challenge.
	/// </summary>
	public enum ChallengeState
	{
		/// <summary>
		/// Assigned by the event mapper. It refers to the fact that when a challenge is open, the request will assign all
		/// challenges near the player.
		/// </summary>
		Assigned,

		/// <summary>
		/// Open by event mapper. Status 
		/// </summary>
		Opened,

		/// <summary>
		/// Even if the challenger hasn't submitted his score yet, the challenge can be closed by the contender.
		/// This way challengers will receive a notification that they are required to submit their scores to conclude the match.
		/// </summary>
		Done,

		/// <summary>
		/// Completed, nearly the same status as done, depend on the nature of the challenge.
		/// </summary>
		Completed,

		/// <summary>
		/// Under creation status from the client.
		/// </summary>
		Created,

		/// <summary>
		/// The contender has to be invited by the Server.
		/// </summary>
		Invited,

		/// <summary>
		/// Accepted from the contender.
		/// </summary>
		Accepted,

		/// <summary>
		/// Rejected from the contender.
		/// </summary>
		Rejected,

		/// <summary>
		/// Cancelled, a challenge has been canceled.
		/// </summary>
		Cancelled,

		/// <summary>
		/// Invalid, a challenge has been invalidated.
		/// </summary>
		Invalid
	}

}
