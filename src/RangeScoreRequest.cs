using System;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Loads the scores of a search list and mode within a range; a given score is placed at its rank.
/// </summary>
internal sealed partial class RangeScoreRequest : ControllerRequest
{
    private int mode;
    private Score score;

    /// <summary>Creates a new instance for the specified game and user.</summary>
    /// <param name="game">The game. May not be null. Must be a valid game.</param>
    /// <param name="user">The user.</param>
    /// <param name="connection">The game connection. May not be null.</param>
    public RangeScoreRequest(Game game, User user, IGameConnection connection)
        : base(game, user, connection)
    {
        // This check runs after the base constructor has already received the game.
        if (game == null || !game.HasId())
        {
            throw new ArgumentNullException(StringTable.Get(-1558463415));
        }
    }

    public int GetMode()
    {
        return mode;
    }

    public void SetMode(int value)
    {
        mode = value;
    }

    public Score GetScore()
    {
        return score;
    }

    public void SetScore(Score value)
    {
        score = value;
    }

    /// <summary>
    /// A range whose two bounds are both negative finishes at once: it moves to start at zero with
    /// the same length and holds no scores.
    /// </summary>
    protected override RequestStepResult TryFinishEmptyRange()
    {
        if (GetRange() != null && GetRange().LeftBound < 0L && GetRange().RightBound < 0L)
        {
            SetRange(new Range(0, GetRange().Length));
            SetItems(new Score[0]);
            return RequestStepResult.FinishWithSuccess;
        }
        return base.TryFinishEmptyRange();
    }

    protected override void WriteRequestBody(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            WriteRemainingRange(writer, GetItems());
            // The mode is always sent, while the user is sent only when it has an identifier.
            writer.WriteProperty(StringTable.Get(-1558464537), GetMode());
            if (GetUser() != null && GetUser().HasId())
            {
                writer.WriteProperty(StringTable.Get(-1558463463), GetUser().ID);
            }
            WriteSearchList(writer);
        }
    }

    protected override void BuildRequestUrl()
    {
        SetUrl(StringTable.Get(-1558461868) + GetGame().ID + StringTable.Get(-1558448042));
    }
}
