using System;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for lists of challenges (ChallengesList): the open challenges or the history of
	/// finished ones, of a user or of the whole game.
	/// </summary>
	public interface IChallengesController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadChallenges request succeeds, after Challenges has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IChallengesController>> ChallengesLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the challenges loaded by the last request.
		/// </summary>
		Challenge[] Challenges
		{
			get;
		}

		/// <summary>
		/// Gets whether the server holds more challenges than the requested range.
		/// </summary>
		bool IsOverLimit
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the first DefaultRangeLength challenges of the list, for the session's user.
		/// </summary>
		void LoadChallenges(ChallengesList list);

		/// <summary>
		/// Loads the challenges of the list for the given user (null for the whole game) within the
		/// range.
		/// </summary>
		void LoadChallenges(ChallengesList list, User user, Range range);

#endregion
	}
}
