using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Submits scores of the session's user. A score whose submission fails is kept in
	/// PridavexClient.FailedScores.
	/// </summary>
	public interface IScoreController : IRequestController, IScoreProvider
	{
#region events

		/// <summary>
		/// Raised when a Submit request succeeds, after Score and PreviousScore have been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IScoreController>> ScoreSubmitted;

#endregion

#region properties

		/// <summary>
		/// Gets the score last submitted.
		/// </summary>
		Score Score
		{
			get;
		}

		/// <summary>
		/// Gets the user's previous score that the server returned for the last submission.
		/// </summary>
		Score PreviousScore
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Submits the given score, which must belong to the session's user. While the session has
		/// a challenge that the user's side has not played, the score goes to that challenge
		/// (Session.Challenge follows it) and PreviousScore stays null.
		/// </summary>
		void Submit(Score score);

#endregion
	}
}
