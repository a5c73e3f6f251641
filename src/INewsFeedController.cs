using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for the game's news feed: loads the feed, newest first, with the read flags kept
	/// on this device (ConfigurationBuilder.ClearNewsStorage clears them).
	/// </summary>
	public interface INewsFeedController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadNewsFeed request succeeds, after NewsFeed has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<INewsFeedController>> NewsFeedLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the items loaded by the last request, newest first.
		/// </summary>
		NewsFeedItem[] NewsFeed
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the game's news feed.
		/// </summary>
		void LoadNewsFeed();

		/// <summary>
		/// Marks an item of the feed as read, and keeps the flag for later loads.
		/// </summary>
		void MarkAsRead(NewsFeedItem item);

#endregion
	}
}
