#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

internal sealed partial class UserListRequest : ControllerRequest
{
    /// <summary>
    /// Accepts two body shapes: an object whose user key holds a nested array of users, or a bare
    /// array whose items each wrap a user under that key (items without it are skipped). Any other
    /// body gives an empty list. An entry whose ID matches GetUser() is replaced by that instance.
    /// Entry order is kept.
    /// </summary>
    protected override IList CreateItemList(IResponse response)
    {
        List<User> list = new List<User>();
        Log.WriteInfo(StringTable.Get(-1558447663));
        if (response != null && response.GetBody() != null)
        {
            if (response.GetBody().Contains(StringTable.Get(-1558470902)))
            {
                IJsonValue usersNode = response.GetBody()[StringTable.Get(-1558470902)][StringTable.Get(-1558460768), (IJsonValue)null];
                if (usersNode != null && usersNode.IsEnumerable)
                {
                    foreach (IJsonValue entry in usersNode.ArrayItems)
                    {
                        list.Add(ResolveUser(new User(entry, false)));
                    }
                }
            }
            else if (response.GetBody().IsEnumerable)
            {
                foreach (IJsonValue item in response.GetBody().ArrayItems)
                {
                    if (item.Contains(StringTable.Get(-1558470902)))
                    {
                        list.Add(ResolveUser(new User(item[StringTable.Get(-1558470902)], false)));
                    }
                }
            }
        }
        return list;
    }

    private User ResolveUser(User user)
    {
        if (this.GetUser() != null && this.GetUser().HasIdenticalID(user.ID))
        {
            return this.GetUser();
        }
        return user;
    }
}
