namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Lists of challenges that define if we should show the current challenge or the past challenges.
	/// </summary>
	public enum ChallengesList
	{
		/// <summary>
		/// Challenge with open status
		/// </summary>
		Open,

		/// <summary>
		/// Challenge with terminal status, basically completed or cancelled.
		/// </summary>
		History
	}
}
