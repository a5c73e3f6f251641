namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Marks a controller whose requests load a list of models. The list and its size are exposed
	/// by the controller's own interface (for example IUsersController.Users and Count).
	/// </summary>
	public interface IRequestListController : IRequestController
	{
	}
}
