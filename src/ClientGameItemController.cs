using System;
using System.IO;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Works on one game item through GameItemDetailRequest, which succeeds only when the session's
/// user purchased the item. Download checks the purchase the same way, fetches the content from
/// GameItem.DownloadURL into the store and raises GameItemDownloaded with that file as LocalPath
/// (a handler may set another); the item is then kept in the client's GameItemList.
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

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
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

		this.Fetch(this.gameItem);
	}

	/// <summary>
	/// Fetches the purchased item's content from its DownloadURL through the session's HTTP path
	/// and stores it in the game's folder of the store; the downloaded item carries the content
	/// and that file as its LocalPath.
	/// </summary>
	private void Fetch(GameItem item)
	{
		HttpRequest download = ((IHttpProvider) this.Session).CreateBinaryRequest(item.DownloadURL);
		download.Loaded += delegate(object sender, HttpRequestEventArgs e)
		{
			string folder = Path.Combine(StorageFactory.GetRootFolder(), StorageFactory.GetGameFolder(item.Game.ID));
			string localPath = Path.Combine(folder, StorageFactory.GetGameFolder(item.ID));
			try
			{
				Directory.CreateDirectory(folder);
				File.WriteAllBytes(localPath, e.BinaryData ?? new byte[0]);
			}
			catch (Exception exception)
			{
				this.Fail(new PridavexError(exception));
				return;
			}
			this.OnDownloaded(new GameItem(item, e.BinaryData, null, localPath), localPath);
		};
		download.Failed += delegate(object sender, HttpRequestEventArgs e)
		{
			this.Fail(new PridavexError(e.StatusDescription, (StatusCode) e.StatusCode));
		};
		download.Get();
	}

	private void OnDownloaded(GameItem downloaded, string localPath)
	{
		this.gameItem = downloaded;
		EventHandler<GameItemDownloadedEventArgs> handler = this.gameItemDownloaded;
		GameItemDownloadedEventArgs args = new GameItemDownloadedEventArgs(this, downloaded);
		args.LocalPath = localPath;
		// The handler and the bookkeeping run as one callback on the game's dispatcher, so a
		// LocalPath the handler sets is the one the item is stored with.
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
