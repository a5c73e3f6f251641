using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Records the progress of one achievement in PridavexClient.AchievementList (stored on the
	/// device) and submits it to the server.
	/// </summary>
	public interface IAchievementController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when a Submit request succeeds, after Achievement has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IAchievementController>> AchievementSubmitted;

#endregion

#region properties

		/// <summary>
		/// Gets the achievement last changed or submitted.
		/// </summary>
		Achievement Achievement
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Sets the value of the award's achievement on the device; reaching the award's achieving
		/// value achieves it. Returns the updated achievement.
		/// </summary>
		Achievement SetValue(string awardId, uint value);

		/// <summary>
		/// Achieves the award's achievement on the device. Returns the updated achievement.
		/// </summary>
		Achievement SetAchieved(string awardId);

		/// <summary>
		/// Submits the award's achievement to the server.
		/// </summary>
		void Submit(string awardId);

#endregion
	}
}
