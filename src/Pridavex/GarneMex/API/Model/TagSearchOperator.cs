namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A reflection of the type of the tag search filter.
	/// </summary>
	public enum TagSearchOperator
	{
		/// <summary>
		/// Search result object will contain all the tags specified by the filter.
		/// </summary>
		RequiresAll,

		/// <summary>
		/// Search result object will contain one or more tags specified by a filter.
		/// </summary>
		RequiresOneOrMore
	}
}
