using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Works on one game item through GameItemDetailRequest, which succeeds only when the session's
/// user purchased the item. Download checks the purchase the same way and then raises
/// GameItemDownloaded: its handler stores the content from GameItem.DownloadURL and sets
/// LocalPath, and the item is then kept in the client's GameItemList.
/// </summary>
internal sealed class ClientGameItemController : AuthControllerBase, IGameItemController
{
	private EventHandler<RequestControllerEventArgs<IGameItemController>> gameItemLoaded;

	private EventHandler<GameItemDownloadedEventArgs> gameItemDownloaded;

	private GameItem gameItem;

	private bool downloading;

	public ClientGameItemController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IGameItemController>> GameItemLoaded
	{
		add
		{
			lock (this)
			{
				this.gameItemLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.gameItemLoaded -= value;
			}
		}
	}

	public event EventHandler<GameItemDownloadedEventArgs> GameItemDownloaded
	{
		add
		{
			lock (this)
			{
				this.gameItemDownloaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.gameItemDownloaded -= value;
			}
		}
	}

	public GameItem GameItem
	{
		get
		{
			return this.gameItem;
		}
	}

	public void LoadGameItem(GameItem gameItem)
	{
		this.Start(gameItem, false);
	}

	public void VerifyPurchase(GameItem gameItem)
	{
		this.Start(gameItem, false);
	}

	public void Download(GameItem gameItem)
	{
		if (gameItem != null && String.IsNullOrEmpty(gameItem.DownloadURL))
		{
			throw new ArgumentOutOfRangeException("gameItem");
		}

		this.Start(gameItem, true);
	}

	private void Start(GameItem gameItem, bool download)
	{
		if (gameItem == null)
		{
			throw new ArgumentNullException("gameItem");
		}

		this.downloading = download;
		this.StartRequest(new GameItemDetailRequest(gameItem, this.Session.User, this.Client.GameConnection));
	}

	protected override void HandleRequestFailure(RequestBase request, PridavexError error)
	{
		GameItemDetailRequest itemRequest = request as GameItemDetailRequest;
		if (itemRequest == null)
		{
			this.gameItem = null;
			return;
		}

		this.gameItem = itemRequest.GetGameItem();
		if (!this.downloading)
		{
			this.RaiseEvent(this.gameItemLoaded);
			return;
		}

		EventHandler<GameItemDownloadedEventArgs> handler = this.gameItemDownloaded;
		GameItemDownloadedEventArgs args = new GameItemDownloadedEventArgs(this, this.gameItem);
		// The handler and the bookkeeping run as one callback on the game's dispatcher, so the
		// LocalPath the handler sets is there when the item is stored.
		((IEventDispatcher) this.Client).Invoke(new ActionCallback(delegate
		{
			if (handler != null)
			{
				handler(this, args);
			}
			if (!String.IsNullOrEmpty(args.LocalPath))
			{
				this.Client.GameItemList.AddItem(args.GameItem, args.LocalPath);
			}
		}));
	}
}
