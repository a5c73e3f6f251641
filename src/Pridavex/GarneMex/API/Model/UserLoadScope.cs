namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Scope of the User's data retrieved from the server.
	/// </summary>
	public enum UserLoadScope
	{
		/// <summary>
		/// Minimal scope, minimal data about this candidates would be sufficient for find him in the search.
		/// </summary>
		Minimal,

		/// <summary>
		/// Detailled scope, the user's data gives us the user's email.
		/// </summary>
		Detailed,

		/// <summary>
		/// Context only, result list of users will be loaded with context.
		/// It's still possible to search for the user by his/her public details.
		/// </summary>
		ContextOnly
	}
}
