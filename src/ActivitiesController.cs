using Pridavex.GarneMex.API;

/// <summary>
/// Activity feed controller. No request of this library loads activities (see IActivitiesController), so it adds nothing to the base.
/// </summary>
internal sealed class ActivitiesController : AuthControllerBase, IActivitiesController
{
	public ActivitiesController(PridavexClient client) : base(client)
	{
	}
}
