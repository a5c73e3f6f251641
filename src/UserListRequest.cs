using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

internal sealed class UserListRequest : ControllerRequest
{
  protected override RequestStepResult ValidateInput()
  {
    RequestStepResult state = base.ValidateInput();
    if (state != RequestStepResult.Continue)
    {
      return state;
    }
    if (string.IsNullOrEmpty(this.GetPattern()) || string.IsNullOrEmpty(this.GetPattern().Trim()))
    {
      Log.Info(StringTable.Get(-1558447739));
      this.CompleteRequest(null);
      return RequestStepResult.FinishWithSuccess;
    }
    return RequestStepResult.Continue;
  }

  protected override IList ParseUserList(IResponse controllerResult)
  {
    List<User> list = new List<User>();
    Log.Info(StringTable.Get(-1558447663));
    if ((controllerResult != null) && (controllerResult.GetData() != null) && controllerResult.GetData().IsEnumerable)
    {
      foreach (IJsonValue item in controllerResult.GetData().ArrayItems)
      {
        if (item.Contains(StringTable.Get(-1558470902)))
        {
          User item2 = new User(item[StringTable.Get(-1558470902)], false);
          if (this.GetUser().HasIdenticalID(item2.ID))
          {
            item2 = this.GetUser();
          }
          list.Add(item2);
        }
      }
    }
    return list;
  }
}
