using System;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Loads a leaderboard: the scores of a search list and mode within a range.
	/// </summary>
	public interface IScoresController : IRequestController, IRequestPageableListController
	{
#region events

		/// <summary>
		/// Raised when a LoadScores request succeeds, after Scores has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IScoresController>> ScoresLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the scores loaded by the last request, ranked from the range's location on.
		/// </summary>
		Score[] Scores
		{
			get;
		}

		/// <summary>
		/// Gets the number of scores currently loaded.
		/// </summary>
		int Count
		{
			get;
		}

		/// <summary>
		/// Gets the search list of the last request.
		/// </summary>
		ScoreSearchList SearchList
		{
			get;
		}

		/// <summary>
		/// Gets the score placed at its rank within Scores, or null.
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
		/// Loads the scores of the search list and mode within the range.
		/// </summary>
		void LoadScores(ScoreSearchList searchList, int mode, Range range);

		/// <summary>
		/// Loads the scores of the search list in the score's mode within the range, with the
		/// given score placed at its rank.
		/// </summary>
		void LoadScores(ScoreSearchList searchList, Score score, Range range);

#endregion
	}
}
