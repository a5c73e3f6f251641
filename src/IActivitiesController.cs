namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for the activity feed (ActivitiesList). This version of the library has no request that loads activities, so the controller offers only the common request-controller surface.
	/// </summary>
	public interface IActivitiesController : IRequestController, IRequestListController
	{
	}
}
