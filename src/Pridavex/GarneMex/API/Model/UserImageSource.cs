namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// The identifier for each image source
	/// </summary>
	public enum UserImageSource
	{
		/// <summary>
		/// None : the default avatar will be used.
		/// </summary>
		None,

		/// <summary>
		/// The Pridavex provider.
		/// </summary>
		Pridavex,

		/// <summary>
		/// The MySpace provider.
		/// </summary>
		MySpace,


		/// <summary>
		/// The Twitter provider.
		/// </summary>
		Twitter,

		/// <summary>
		/// The Facebook provider.
		/// </summary>
		Facebook
	}
}
