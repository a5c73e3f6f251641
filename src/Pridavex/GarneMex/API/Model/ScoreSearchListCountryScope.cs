namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Define the scope for the country criteria to be used when a list of score is requested.
	/// </summary>
	public enum ScoreSearchListCountryScope
	{
		/// <summary>
		/// No countries matching.
		/// </summary>
		None,

		/// <summary>
		/// The user nationality.
		/// </summary>
		Nationality,

		/// <summary>
		/// The region where the user is located e.g. in US.
		/// </summary>
		Region
	}
}
