namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Image variant to load for the feed.
	/// </summary>
	public enum ActivityImageVariant
	{
		/// <summary>
		/// The small image 
		/// </summary>
		Small,

		/// <summary>
		/// The medium image fits in the current View.
		/// </summary>
		Medium,

		/// <summary>
		/// The big image.
		/// </summary>
		Large
	}
}
