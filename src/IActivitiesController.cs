using System;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Controller for activity logs: loads the activities of an ActivitiesList kind (the general
	/// log, the user's buddies, a game).
	/// </summary>
	public interface IActivitiesController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadActivities request succeeds, after Activities has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IActivitiesController>> ActivitiesLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the activities loaded by the last request, newest first.
		/// </summary>
		Activity[] Activities
		{
			get;
		}

		/// <summary>
		/// Gets whether the server holds more activities than the requested range.
		/// </summary>
		bool IsOverLimit
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the first DefaultRangeLength activities of the list, for the session's user and
		/// the client's game.
		/// </summary>
		void LoadActivities(ActivitiesList list);

		/// <summary>
		/// Loads the activities of the list for the given user (Friends) or game (Game) within the
		/// range.
		/// </summary>
		void LoadActivities(ActivitiesList list, User user, Game game, Range range);

#endregion
	}
}
