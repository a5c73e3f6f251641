using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

internal sealed partial class UserListRequest : ControllerRequest
{
  protected override RequestStepResult ValidateInput()
  {
    RequestStepResult state = base.ValidateInput();
    if (state != RequestStepResult.Continue)
    {
      return state;
    }
    // A blank or whitespace-only pattern ends at once with success and an empty list, without a
    // server call.
    if (string.IsNullOrEmpty(this.GetPattern()) || string.IsNullOrEmpty(this.GetPattern().Trim()))
    {
      Log.WriteInfo(StringTable.Get(-1558447739));
      this.CompleteRequest(null);
      return RequestStepResult.FinishWithSuccess;
    }
    return RequestStepResult.Continue;
  }

  private string pattern;

  /// <summary>
  /// Searches the game's users whose login or e-mail matches pattern, within range.
  /// </summary>
  public UserListRequest(Game game, User user, string pattern, Range range, IGameConnection connection)
    : base(game, user, connection)
  {
    if (game == null)
    {
      throw new ArgumentNullException("game");
    }
    this.SetPattern(pattern);
    // A null range becomes Range.Zero.
    this.SetRange(range ?? Range.Zero);
  }

  public string GetPattern()
  {
    return this.pattern;
  }

  private void SetPattern(string value)
  {
    this.pattern = value;
  }

  /// <summary>
  /// Finishes the list without a server call: the given items, or none.
  /// </summary>
  private void CompleteRequest(IList items)
  {
    this.SetItems(items ?? new List<User>());
  }

  protected override void Prepare()
  {
    this.SetPath(StringTable.Get(-1558461868) + this.GetGame().ID + StringTable.Get(-1558461815));
  }

  /// <summary>
  /// { "query": pattern, range, search list (when set) }
  /// </summary>
  protected override void WriteBody(IJsonWriter writer)
  {
    using (writer.BeginObject())
    {
      // The pattern is sent trimmed. ValidateInput has already ensured it is not blank.
      writer.WriteProperty("query", this.GetPattern().Trim());
      this.WriteRange(writer, this.GetRange());
      this.WriteSearchList(writer);
    }
  }
}
