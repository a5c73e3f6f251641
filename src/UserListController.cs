/*
 * Runs user searches and keeps the outcome of the last one. Every load overload ends in Load,
 * which records the query text and limit, asks for the range starting at 0, and attaches a search
 * list only when options were given. When a UserListRequest finishes, HandleRequestResult stores
 * the found users and the more-items flag and then raises UsersLoaded.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Searches users (UserListRequest). Limit is the length of the requested range; IsOverLimit is
/// the request's more-items flag, set when the server found more users than the limit.
/// </summary>
internal sealed class UserListController : AuthControllerBase, IUsersController
{
	private EventHandler<RequestControllerEventArgs<IUsersController>> usersLoaded;

	private User[] users;

	private bool isOverLimit;

	private int limit;

	private string queryText;

	public UserListController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IUsersController>> UsersLoaded
	{
		add
		{
			lock (this)
			{
				this.usersLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.usersLoaded -= value;
			}
		}
	}

	public User[] Users
	{
		get
		{
			return this.users;
		}
	}

	public bool IsOverLimit
	{
		get
		{
			return this.isOverLimit;
		}
	}

	public int Limit
	{
		get
		{
			return this.limit;
		}
	}

	public string QueryText
	{
		get
		{
			return this.queryText;
		}
	}

	public int Count
	{
		get
		{
			// Zero both before any load and after a result from another request type cleared the
			// list.
			return this.users != null ? this.users.Length : 0;
		}
	}

	public void LoadUser(string login)
	{
		// A login lookup is an exact-match search by login limited to a single user.
		this.LoadUsers(login, new UsersControllerSearchOptions(UserSearchType.ByLogin, SearchOperator.ExactMatch, true, 1));
	}

	public void LoadUsers(string queryText, int limit)
	{
		this.Load(queryText, limit, null);
	}

	public void LoadUsers(string queryText, UsersControllerSearchOptions options)
	{
		if (options == null)
		{
			throw new ArgumentNullException("options");
		}

		this.Load(queryText, options.Limit, options.BuildSearchList(queryText, this.Client.Game));
	}

	private void Load(string queryText, int limit, SearchList searchList)
	{
		// A limit of zero is accepted and asks for an empty range; a negative one throws before
		// any state changes.
		if (limit < 0)
		{
			throw new ArgumentOutOfRangeException("limit");
		}

		// QueryText and Limit change as the request starts, so until its result arrives they
		// describe the pending search while Users still holds the previous one.
		this.queryText = queryText;
		this.limit = limit;
		UserListRequest request = new UserListRequest(this.Client.Game, this.Session.User, queryText, new Range(0, limit), this.Client.GameConnection);
		if (searchList != null)
		{
			request.SetSearchList(searchList);
		}
		this.StartRequest(request);
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		UserListRequest listRequest = request as UserListRequest;
		if (listRequest != null)
		{
			this.users = ToArray<User>(listRequest.GetItems());
			this.isOverLimit = listRequest.HasMoreItems();
			this.RaiseEvent(this.usersLoaded);
			return;
		}

		// A result from any other request type clears the list and the flag without raising
		// UsersLoaded.
		this.users = null;
		this.isOverLimit = false;
	}
}
