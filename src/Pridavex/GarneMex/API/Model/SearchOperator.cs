namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A reflection of the type of the exact match search result.
	/// </summary>
	public enum SearchOperator : int
	{
		/// <summary>
		/// Search string representing a full name or a prefix.
		/// </summary>
		Prefix,

		/// <summary>
		/// Search string representing indexed value which contains possibly others fields.
		/// </summary>
		Like,

		/// <summary>
		/// Search string representing an exact match.
		/// </summary>
		ExactMatch
	}
}
