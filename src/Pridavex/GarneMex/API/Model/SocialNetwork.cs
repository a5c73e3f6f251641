namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A social provider depending on the platform e.g. Android...
	/// </summary>
	public enum SocialNetwork
	{
		/// <summary>
		/// MySpace provider.
		/// </summary>
		MySpace,

		/// <summary>
		/// Twitter provider.
		/// </summary>
		Twitter,

		/// <summary>
		/// Facebook provider.
		/// </summary>
		Facebook
	}
}
