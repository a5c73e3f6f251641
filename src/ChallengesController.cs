using Pridavex.GarneMex.API;

/// <summary>
/// Challenge list controller. No request of this library loads challenge lists (see IChallengesController), so it adds nothing to the base.
/// </summary>
internal sealed class ChallengesController : AuthControllerBase, IChallengesController
{
	public ChallengesController(PridavexClient client) : base(client)
	{
	}
}
