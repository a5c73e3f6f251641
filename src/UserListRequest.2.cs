#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.IO.Parser;
using Pridavex.GarneMex.API.IO.Parser.Field;
using Pridavex.GarneMex.API.Model;

internal sealed class UserListRequest : u
{
    /// <summary>
    /// Returns an empty list when bcw() is null, lacks User_UserList, or the node is not
    /// enumerable. An entry whose ID matches azt() is replaced by that instance. Entry order is
    /// kept.
    /// </summary>
    protected override IList ParseUsers(RequestContext context)
    {
        List<User> list = new List<User>();
        TraceLog.WriteMessage("Processing user list entities.");
        if (context.bcw() != null && context.bcw().Contains(Field.User_UserList))
        {
            bo usersNode = context.bcw()[Field.User_UserList][Tag.User_User, null];
            if (usersNode != null && usersNode.IsEnumerable)
            {
                foreach (bo entry in usersNode.ArrayItems)
                {
                    User user = new User(entry, false);
                    if (this.azt().HasIdenticalID(user.ID))
                    {
                        user = this.azt();
                    }
                    list.Add(user);
                }
            }
        }
        return list;
    }
}
