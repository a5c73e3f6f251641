using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Internal use in general e.g. SocialProviderController...
	/// </summary>
	public interface IWebBrowser
	{

		/// <summary>
		/// Occurs when a navigation has been done.
		/// </summary>
		event EventHandler<WebBrowserEventArgs> Navigated;

		/// <summary>
		/// Do the navigation on the current WebBrowser given an URL to load.
		/// </summary>
		/// <param name="url">URL to navigate to.</param>
		void NavigateTo(string url);

		/// <summary>
		/// Gets the object e.g. the iOS adapater i.e. a view controller.
		/// </summary>
		object Object
		{
			// The property is untyped, so the interface needs no platform assembly; reaching the
			// native control requires a cast.
			get;
		}
	}
}
