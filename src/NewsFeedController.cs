using System;
using System.IO;
using System.Text;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads the game's news feed (RSS) through an HttpRequest to the main endpoint and parses it with
/// CollectionHelper.ParseNewsFeed, items sticky for the game flagged. Read flags are kept in the
/// game's NewsFeedList.
/// </summary>
internal sealed class NewsFeedController : AuthControllerBase, INewsFeedController
{
	private EventHandler<RequestControllerEventArgs<INewsFeedController>> newsFeedLoaded;

	private NewsFeedList newsFeed;

	public NewsFeedController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<INewsFeedController>> NewsFeedLoaded
	{
		add
		{
			lock (this)
			{
				this.newsFeedLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.newsFeedLoaded -= value;
			}
		}
	}

	public NewsFeedItem[] NewsFeed
	{
		get
		{
			return this.newsFeed != null ? this.newsFeed.GetItems() : null;
		}
	}

	/// <summary>
	/// The feed's address is the game's path, as the requests form it, and the news feed under it.
	/// </summary>
	public void LoadNewsFeed()
	{
		GameDescriptor game = this.Session.GetGame();
		IImageUploader uploader = this.Session.GetMainEndpoint().CreateUploader(StringTable.Get(-1558461868) + game.ID + "/news_feed", Encoding.UTF8, null, game);
		HttpRequest request = new HttpRequest(uploader, BodyFormat.String);
		request.Loaded += delegate(object sender, HttpRequestEventArgs e)
		{
			NewsFeedList loaded = EncryptedFileStore.LoadNewsFeed(game);
			loaded.SetItems(CollectionHelper.ParseNewsFeed(new StringReader(e.StringData ?? string.Empty), game.ID));
			this.newsFeed = loaded;
			this.RaiseEvent(this.newsFeedLoaded);
		};
		request.Failed += delegate(object sender, HttpRequestEventArgs e)
		{
			this.newsFeed = null;
			this.Fail(new PridavexError(e.StatusDescription, (StatusCode)e.StatusCode));
		};
		this.SetError(null);
		request.Get();
	}

	public void MarkAsRead(NewsFeedItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException("item");
		}
		this.newsFeed.MarkAsRead(item);
		EncryptedFileStore.SaveRecord(this.newsFeed, this.Session.GetGame());
	}
}
