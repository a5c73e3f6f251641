using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Synchronizes PridavexClient.AchievementList with the server: submits the achievements that
	/// need it and reloads the award list.
	/// </summary>
	public interface IAchievementsController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a Synchronize request succeeds, after Achievements has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IAchievementsController>> AchievementsSynchronized;

#endregion

#region properties

		/// <summary>
		/// Gets the achievements of the client's achievement list.
		/// </summary>
		Achievement[] Achievements
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Submits every achievement that needs it and reloads the award list.
		/// </summary>
		void Synchronize();

#endregion
	}
}
