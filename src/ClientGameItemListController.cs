/*
 * Loads game items into GameItems and raises GameItemsLoaded. For every list except Local, a
 * GameItemsRequest is started and its items are stored by HandleRequestResult. Local is answered
 * at once from the client's own list.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads game items (GameItemsRequest). GameItemsList.Local is answered from the client's own
/// GameItemList without a server call.
/// </summary>
internal sealed class ClientGameItemListController : AuthControllerBase, IGameItemsController
{
	private EventHandler<RequestControllerEventArgs<IGameItemsController>> gameItemsLoaded;

	private GameItem[] gameItems;

	public ClientGameItemListController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IGameItemsController>> GameItemsLoaded
	{
		add
		{
			lock (this)
			{
				this.gameItemsLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.gameItemsLoaded -= value;
			}
		}
	}

	public GameItem[] GameItems
	{
		get
		{
			return this.gameItems;
		}
	}

	public void LoadGameItems(GameItemsList list, string[] tags, TagSearchOperator tagSearchOperator)
	{
		// This overload passes a null keyword.
		this.LoadGameItems(list, tags, tagSearchOperator, null);
	}

	public void LoadGameItems(GameItemsList list, string[] tags, TagSearchOperator tagSearchOperator, string keyword)
	{
		if (list == GameItemsList.Local)
		{
			// No request runs here, so the error from any earlier load is cleared by hand. The
			// event is raised synchronously, before LoadGameItems returns.
			this.SetError(null);
			// GameItems holds whatever array the client's GameItemList returns from Items.
			this.gameItems = this.Client.GameItemList.Items;
			this.RaiseEvent(this.gameItemsLoaded);
			return;
		}

		// The request carries the session's user and device, the keyword, the tags and the
		// operator that combines them.
		this.StartRequest(new GameItemsRequest(this.Client.Game, this.Session.User, this.Session.Device, list, keyword, tags, tagSearchOperator, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		GameItemsRequest itemsRequest = request as GameItemsRequest;
		if (itemsRequest != null)
		{
			this.gameItems = ToArray<GameItem>(itemsRequest.GetItems());
			this.RaiseEvent(this.gameItemsLoaded);
			return;
		}

		// Any other request clears the stored items.
		this.gameItems = null;
	}
}
