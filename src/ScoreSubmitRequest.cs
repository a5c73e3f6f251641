/*
 * Posts a user's score to a game. The constructor requires a game with an identifier and a score
 * whose user owns the current session, and it stores an optional device. The body wraps the score
 * details, written with the request's user and device, under a single property. When the response
 * arrives, the previous score is read from the body if the body has a score entry; otherwise it is
 * built from the submitted score. The pending-submit flag is only stored here for callers.
 */
using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// A request that posts a score on the server-side.
/// </summary>
internal sealed class ScoreSubmitRequest : RequestBase
{
    private Game game;
    private Score score;
    private Score previousScore;
    private bool pendingSubmit;

    /// <summary>Creates a new instance for the specified values.</summary>
    /// <param name="game">The game to post a score in. May not be null.</param>
    /// <param name="device">The device. May be null.</param>
    /// <param name="score">The score. May not be null.</param>
    /// <param name="connection">The game connection. May not be null.</param>
    public ScoreSubmitRequest(Game game, Device device, Score score, IGameConnection connection)
        : base(score.User, connection)
    {
        if (game == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558463415));
        }
        if (!game.HasId())
        {
            throw new ArgumentOutOfRangeException(StringTable.Get(-1558463415));
        }
        if (score == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558465794));
        }
        // A score without a user, or whose user does not own the current session, is rejected with
        // ArgumentException.
        if (score.User == null || !score.User.OwnsCurrentSession)
        {
            throw new ArgumentException(StringTable.Get(-1558447900));
        }
        SetName(StringTable.Get(-1558461590));
        SetGame(game);
        SetDevice(device);
        SetScore(score);
    }

    public Game GetGame()
    {
        return game;
    }

    private void SetGame(Game value)
    {
        game = value;
    }

    public Score GetScore()
    {
        return score;
    }

    private void SetScore(Score value)
    {
        score = value;
    }

    public Score GetPreviousScore()
    {
        return previousScore;
    }

    private void SetPreviousScore(Score value)
    {
        previousScore = value;
    }

    public bool IsPendingSubmit()
    {
        return pendingSubmit;
    }

    public void SetPendingSubmit(bool value)
    {
        pendingSubmit = value;
    }

    protected override void BuildRequestUrl()
    {
        SetUrl(StringTable.Get(-1558461868) + GetGame().ID + StringTable.Get(-1558448042));
    }

    protected override void WriteRequestBody(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            writer.WritePropertyName(StringTable.Get(-1558465794));
            // The user comes from the request and was passed to the base from score.User; the
            // device may be null.
            GetScore().WriteDetails(writer, GetUser(), GetDevice());
        }
    }

    protected override void ReadResponse(IResponse response)
    {
        // A missing body, or a body without the score property, falls back to a copy built from
        // the submitted score.
        if (response.GetBody() != null && response.GetBody().Contains(StringTable.Get(-1558465794)))
        {
            SetPreviousScore(new Score(response.GetBody()[StringTable.Get(-1558465794)], GetUser(), 0ul));
        }
        else
        {
            SetPreviousScore(new Score(GetScore(), GetUser(), 0ul));
        }
        // Success is set whichever branch ran, so a response without a score entry is not treated
        // as an error.
        SetState(RequestState.FinishedWithSuccess);
    }
}
