using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Searches users on the server. Users, Count and IsOverLimit describe only the result of the
	/// last completed query.
	/// </summary>
	public interface IUsersController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadUser or LoadUsers request succeeds, after Users has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IUsersController>> UsersLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the array of User models loaded by the controller
		/// </summary>
		User [] Users
		{
			get;
		}

		/// <summary>
		/// Valid only after a query was performed, indicates whether the number of matching objects for the query exceeded the limit.
		/// </summary>
		bool IsOverLimit
        {
            get;
        }

		/// <summary>
		/// Gets the maximum counts of users to load.
		/// </summary>	
		int Limit
		{
			get;
		}

		/// <summary>
		/// Gets the string used for the loading of the Users.
		/// <see cref="LoadUsers(string queryText, int limit)"/>
		/// </summary>
		string QueryText
		{
			get;
		}

		/// <summary>
		/// Gets the number of users which are currently loaded via the controller.
		/// Valid only after the a query was performed. 
		/// </summary>
		int Count
		{
			get;
		}

#endregion

#region methods
		/// <summary>
		/// Requests the loading of the user with the given login.
		/// The event EventHandler UsersLoaded will be fired when the request succeeded, and the Users property is set accordingly. 
		/// </summary>
		/// <param name="login">The login of the user to be loaded.</param>
		void LoadUser(string login);

		/// <summary>
		/// Request the loading of all users matching the given query text within the given limit.
		/// The event EventHandler UsersLoaded will be fired when the request succeeded, and the Users property is set accordingly. 
		/// </summary>
		/// <param name="queryText">The query to be used for the user search.</param>
		/// <param name="limit">The maximum number of users to be loaded.</param>
		void LoadUsers(string queryText, int limit);

		/// <summary>
		/// Search variant that takes its criteria from options instead of a bare limit.
		/// </summary>
		void LoadUsers(string queryText, UsersControllerSearchOptions options);

#endregion
	}
}
