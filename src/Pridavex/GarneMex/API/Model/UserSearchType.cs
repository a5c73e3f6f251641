namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Represents a list of different User's search method. 
	/// </summary>
	public enum UserSearchType
	{
		/// <summary>
		/// We search before with the user's login.
		/// </summary>
		ByLogin,

		/// <summary>
		/// We search before with the user's email.
		/// </summary>
		ByEmail
	}
}
