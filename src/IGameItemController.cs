using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Works on one game item: loads its details, checks that the session's user purchased it and
	/// downloads its content.
	/// </summary>
	public interface IGameItemController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when a LoadGameItem or VerifyPurchase request succeeds, after GameItem has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IGameItemController>> GameItemLoaded;

		/// <summary>
		/// Raised when the content of the item has been downloaded and stored in the file that
		/// LocalPath names (a handler may set another); the item is then kept in
		/// PridavexClient.GameItemList.
		/// </summary>
		event EventHandler<GameItemDownloadedEventArgs> GameItemDownloaded;

#endregion

#region properties

		/// <summary>
		/// Gets the game item the last request worked on.
		/// </summary>
		GameItem GameItem
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the details of the given item.
		/// </summary>
		void LoadGameItem(GameItem gameItem);

		/// <summary>
		/// Checks that the session's user purchased the given item.
		/// </summary>
		void VerifyPurchase(GameItem gameItem);

		/// <summary>
		/// Downloads the content of the given item from its DownloadURL.
		/// </summary>
		void Download(GameItem gameItem);

#endregion
	}
}
