/*
 * Loads one of the activity logs through an ActivitiesRequest. The short overload uses the session
 * user, the client's game and a Range starting at 0 with Constants.DefaultRangeLength. On success
 * the items and the request's HasMoreItems flag are stored, and then ActivitiesLoaded is raised. A
 * failed or cancelled request arrives here as null and clears both results, so the results of an
 * earlier load do not remain.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Loads activity logs (ActivitiesRequest).
/// </summary>
internal sealed class ActivitiesController : AuthControllerBase, IActivitiesController
{
	private EventHandler<RequestControllerEventArgs<IActivitiesController>> activitiesLoaded;

	private Activity[] activities;

	private bool isOverLimit;

	public ActivitiesController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IActivitiesController>> ActivitiesLoaded
	{
		add
		{
			lock (this)
			{
				this.activitiesLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.activitiesLoaded -= value;
			}
		}
	}

	public Activity[] Activities
	{
		get
		{
			return this.activities;
		}
	}

	public bool IsOverLimit
	{
		get
		{
			return this.isOverLimit;
		}
	}

	public void LoadActivities(ActivitiesList list)
	{
		this.LoadActivities(list, this.Session.User, this.Client.Game, new Range(0, Constants.DefaultRangeLength));
	}

	public void LoadActivities(ActivitiesList list, User user, Game game, Range range)
	{
		this.StartRequest(new ActivitiesRequest(user, game, list, range, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		ActivitiesRequest activitiesRequest = request as ActivitiesRequest;
		if (activitiesRequest != null)
		{
			this.activities = ToArray<Activity>(activitiesRequest.GetItems());
			// True when the server has more activities than the requested range returned.
			this.isOverLimit = activitiesRequest.HasMoreItems();
			this.RaiseEvent(this.activitiesLoaded);
			return;
		}

		// Only reached when request is null, meaning the request failed or was cancelled.
		this.activities = null;
		this.isOverLimit = false;
	}
}
