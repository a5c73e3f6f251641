using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Hands out the score search lists (leaderboard scopes) that score and ranking requests take.
	/// </summary>
	public interface IScoreSearchListProvider
	{
		/// <summary>
		/// Gets all predefined search lists.
		/// </summary>
		ScoreSearchList[] ScoreSearchLists
		{
			get;
		}

		/// <summary>
		/// Gets the search list over all scores.
		/// </summary>
		ScoreSearchList GlobalSearchList
		{
			get;
		}

		/// <summary>
		/// Gets the search list over the scores of the last 24 hours.
		/// </summary>
		ScoreSearchList Last24hTimeSearchList
		{
			get;
		}

		/// <summary>
		/// Gets the search list over the scores of the user's friends.
		/// </summary>
		ScoreSearchList FriendsSearchList
		{
			get;
		}

		/// <summary>
		/// Gets the search list over the scores of the user's nationality.
		/// </summary>
		ScoreSearchList NationalitySearchList
		{
			get;
		}

		/// <summary>
		/// Creates a search list for the given time scope.
		/// </summary>
		ScoreSearchList CreateScoreSearchList(ScoreSearchListTimeScope timeScope);

		/// <summary>
		/// Creates a search list for the given time, country and social scopes.
		/// </summary>
		ScoreSearchList CreateScoreSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope, ScoreSearchListSocialScope socialScope);
	}
}
