using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Loads the game's virtual items: coin packs and downloadable content from the server, or the
	/// items already owned on this device (GameItemsList.Local).
	/// </summary>
	public interface IGameItemsController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadGameItems request succeeds, after GameItems has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IGameItemsController>> GameItemsLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the items loaded by the last request.
		/// </summary>
		GameItem[] GameItems
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the items of the list kind carrying the tags, matched with the tag operator.
		/// </summary>
		void LoadGameItems(GameItemsList list, string[] tags, TagSearchOperator tagSearchOperator);

		/// <summary>
		/// Loads the items of the list kind carrying the tags and matching the keyword.
		/// </summary>
		void LoadGameItems(GameItemsList list, string[] tags, TagSearchOperator tagSearchOperator, string keyword);

#endregion
	}
}
