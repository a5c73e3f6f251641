/*
 * Reads users from one of two body shapes. In the first, an object holds a nested array of user
 * entries under one key. In the second, the body is a top-level array whose items each hold a user
 * under that same key. Each entry becomes a User, except that an entry with the request user's ID
 * is replaced by the object GetUser returns.
 */
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Builds the list of users from a response.
/// </summary>
internal sealed class UserListRequest2 : ControllerRequest
{
    public UserListRequest2(Game game, User user, IGameConnection connection) : base(game, user, connection)
    {
    }

    protected override IList CreateItemList(IResponse response)
    {
        List<User> users = new List<User>();

        Log.WriteInfo(StringTable.Get(-1558460853));
        if (response.GetBody() != null)
        {
            if (response.GetBody().Contains(StringTable.Get(-1558470902)))
            {
                IJsonValue usersNode = response.GetBody()[StringTable.Get(-1558470902)][StringTable.Get(-1558460768), (IJsonValue)null];
                // A missing nested value, or one that is not an array, leaves the list empty.
                if (usersNode != null && usersNode.IsEnumerable)
                {
                    foreach (IJsonValue entry in usersNode.ArrayItems)
                    {
                        User user = new User(entry, false);

                        // GetUser can return the session's current user for an anonymous session
                        // owner. The matching entry is replaced by that object, so the list holds
                        // the same instance the request uses.
                        if (GetUser().HasIdenticalID(user.ID))
                        {
                            user = GetUser();
                        }

                        users.Add(user);
                    }
                }
            }
            else if (response.GetBody().IsEnumerable)
            {
                // The top-level array shape is tried only when the body lacks the key. Each item
                // wraps its user under that key.
                foreach (IJsonValue item in response.GetBody().ArrayItems)
                {
                    User user = new User(item[StringTable.Get(-1558470902)], false);
                    if (GetUser().HasIdenticalID(user.ID))
                    {
                        user = GetUser();
                    }
                    users.Add(user);
                }
            }
        }

        return users;
    }
}
