using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads the rank (total and offset) of a user's best score in a mode, or of a given score, within a search list.
/// </summary>
internal sealed class ScoreListRequest : RequestBase
{
    private ScoreSearchList searchList;
    private int mode;
    private Score score;
    private Game game;
    private ulong total;
    private ulong offset;

    /// <summary>Creates a new instance for loading highscore ranks in the specified game.</summary>
    /// <param name="game">The game for which the highscore list will be loaded. May not be null. Must be a valid game.</param>
    /// <param name="user">The user. May not be null.</param>
    /// <param name="searchList">The search list representing the target list over which the highscore will be loaded. May not be null.</param>
    /// <param name="mode">The mode of the score.</param>
    /// <param name="connection">The game connection. May not be null.</param>
    /// <exception cref="System.ArgumentNullException">
    ///if there is a null argument that is not allowed.
    /// </exception>
    /// <exception cref="System.ArgumentOutOfRangeException">
    ///if the game is invalid.
    /// </exception>
    public ScoreListRequest(Game game, User user, ScoreSearchList searchList, int mode, IGameConnection connection) : base(user, connection)
    {
        // Argument checks run after the base constructor, which has already received user.
        if (searchList == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558463341));
        }
        if (game == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558463415));
        }
        if (!game.HasId())
        {
            throw new ArgumentOutOfRangeException(StringTable.Get(-1558463415));
        }
        if (user == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558470902));
        }
        SetTotal(0ul);
        SetGame(game);
        // Constants.InvalidMode means no mode is sent in the body.
        SetMode(mode);
        SetSearchList(searchList);
    }

    /// <summary>
    /// The base call reads score.User before score is null-checked, so a null score throws a
    /// NullReferenceException there.
    /// </summary>
    public ScoreListRequest(Game game, User user, ScoreSearchList searchList, Score score, IGameConnection connection) : base(score.User != null
            ? score.User
            : user, connection)
    {
        if (searchList == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558463341));
        }
        // A game without an identifier is reported as a null argument.
        if (game == null || !game.HasId())
        {
            throw new ArgumentNullException(StringTable.Get(-1558463415));
        }
        if (score == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558465794));
        }
        SetScore(score);
        // The total starts at the score's rank.
        SetTotal(GetScore().Rank);
        SetGame(game);
        SetMode(score.Mode);
        SetSearchList(searchList);
    }

    public ScoreSearchList GetSearchList()
    {
        return searchList;
    }

    private void SetSearchList(ScoreSearchList value)
    {
        searchList = value;
    }

    public int GetMode()
    {
        return mode;
    }

    private void SetMode(int value)
    {
        mode = value;
    }

    public Score GetScore()
    {
        return score;
    }

    private void SetScore(Score value)
    {
        score = value;
    }

    public Game GetGame()
    {
        return game;
    }

    private void SetGame(Game value)
    {
        game = value;
    }

    public ulong GetTotal()
    {
        return total;
    }

    private void SetTotal(ulong value)
    {
        total = value;
    }

    public ulong GetOffset()
    {
        return offset;
    }

    private void SetOffset(ulong value)
    {
        offset = value;
    }

    protected override void BuildRequestUrl()
    {
        SetUrl(StringTable.Get(-1558461868) + GetGame().ID + StringTable.Get(-1558447208));
        // Each URL build resets the offset to zero, before any response is read.
        SetOffset(0ul);
    }

    protected override void WriteRequestBody(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            if (GetSearchList() != null)
            {
                writer.WritePropertyName(StringTable.Get(-1558461307));
                GetSearchList().WriteBody(writer, GetConnection().GetSession());
            }
            // When a score is given, the body carries the score and omits the user identifier and
            // the mode.
            if (GetScore() != null)
            {
                writer.WritePropertyName(StringTable.Get(-1558465794));
                GetScore().SaveTo(writer);
            }
            else
            {
                writer.WriteProperty(StringTable.Get(-1558463463), GetUser().ID);
                if (GetMode() != Pridavex.GarneMex.API.Constants.InvalidMode)
                {
                    writer.WriteProperty(StringTable.Get(-1558464537), GetMode());
                }
            }
        }
    }

    protected override void ReadResponse(IResponse response)
    {
        // Only a non-empty enumerable body is read; in every case the request finishes with
        // success.
        if (response.GetBody() != null && response.GetBody().IsEnumerable && response.GetBody().Count > 0)
        {
            IJsonValue result = response.GetBody()[0][StringTable.Get(-1558447117)];
            // A missing total or offset defaults to zero.
            SetTotal(result[StringTable.Get(-1558447163), 0ul].UInt64Value);
            SetOffset(result[StringTable.Get(-1558447160), 0ul].UInt64Value);
            if (result.Contains(StringTable.Get(-1558465794)))
            {
                if (GetScore() == null)
                {
                    SetScore(new Score(result[StringTable.Get(-1558465794)], GetUser(), GetTotal()));
                }
                else
                {
                    // When a score already exists it is rebuilt from itself with the new total,
                    // and the score data in the response is ignored.
                    SetScore(new Score(GetScore(), GetUser(), GetTotal()));
                }
            }
        }
        SetState(RequestState.FinishedWithSuccess);
    }
}
