using Pridavex.GarneMex.API;

/// <summary>
/// News feed controller. No request of this library reads the feed (see INewsFeedController), so it adds nothing to the base.
/// </summary>
internal sealed class NewsFeedController : AuthControllerBase, INewsFeedController
{
	public NewsFeedController(PridavexClient client) : base(client)
	{
	}
}
