using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Loads the rank of a user or of a score within a search list (mode dependent).
	/// </summary>
	public interface IRankingController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when a LoadRanking request succeeds, after Rank, Total and Score have been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IRankingController>> RankingLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the rank found by the last request.
		/// </summary>
		ulong Rank
		{
			get;
		}

		/// <summary>
		/// Gets the offset the server returned with the rank.
		/// </summary>
		ulong Offset
		{
			get;
		}

		/// <summary>
		/// Gets the ranked score of the last request.
		/// </summary>
		Score Score
		{
			get;
		}

		/// <summary>
		/// Gets the mode of the last request.
		/// </summary>
		int Mode
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the rank of the user's best score in the given mode within the search list.
		/// </summary>
		void LoadRanking(User user, ScoreSearchList searchList, int mode);

		/// <summary>
		/// Loads the rank of the given score within the search list.
		/// </summary>
		void LoadRanking(Score score, ScoreSearchList searchList);

#endregion
	}
}
