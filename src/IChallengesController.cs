namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for lists of challenges (ChallengesList). This version of the library has no request that loads challenge lists, so the controller offers only the common request-controller surface.
	/// </summary>
	public interface IChallengesController : IRequestController, IRequestListController
	{
	}
}
