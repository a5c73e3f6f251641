namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// The browser status is used to attach a view to be displayed.
	/// </summary>
	public enum BrowserStatus
	{
		/// <summary>
		/// The status when the browser should be displayed.
		/// </summary>
		ShouldAppear,
		/// <summary>
		/// The status when the browser should disappear.
		/// </summary>
		ShouldDisappear
	}
}
