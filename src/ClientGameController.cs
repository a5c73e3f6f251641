using Pridavex.GarneMex.API;

/// <summary>
/// Single-game controller. No request of this library loads one game (see IGameController), so it adds nothing to the base.
/// </summary>
internal sealed class ClientGameController : AuthControllerBase, IGameController
{
	public ClientGameController(PridavexClient client) : base(client)
	{
	}
}
