namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Define the social scope of the score to be fetched when a list of score is requested.
	/// </summary>
	public enum ScoreSearchListSocialScope
	{
		/// <summary>
		/// No friends.
		/// </summary>
		None,

		/// <summary>
		/// Friends of a given user.
		/// </summary>
		Friends
	}
}
