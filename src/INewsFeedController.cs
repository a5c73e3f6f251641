namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for the news feed. This version of the library has no request that reads the feed's content (UrlTemplateRequest does not read the body), so the controller offers only the common request-controller surface.
	/// </summary>
	public interface INewsFeedController : IRequestController, IRequestListController
	{
	}
}
