using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Scores of one game whose submission has been started but has not finished yet. The score
/// controller adds a score when it starts its ScoreSubmitRequest (or ChallengeScoreRequest) and
/// removes it when the request finishes (a failed score then goes to the client's ScoreList, the
/// FailedScores). The client creates one queue per game at start; it is not stored.
/// </summary>
internal sealed class ScoreSubmitQueue : Entity
{
    private readonly List<Score> _pendingScores;

    internal ScoreSubmitQueue(GameDescriptor game)
        : base((string)null)
    {
        if (game == null)
        {
            throw new ArgumentNullException("game");
        }
        _pendingScores = new List<Score>();
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the queue.
    /// </summary>
    public Score[] GetScores()
    {
        lock (_pendingScores)
        {
            return _pendingScores.ToArray();
        }
    }

    public void Enqueue(Score score)
    {
        if (score == null)
        {
            throw new ArgumentNullException("score");
        }
        lock (_pendingScores)
        {
            if (!_pendingScores.Contains(score))
            {
                _pendingScores.Add(score);
            }
        }
    }

    /// <summary>
    /// Returns false when the score was not queued.
    /// </summary>
    public bool Remove(Score score)
    {
        lock (_pendingScores)
        {
            return _pendingScores.Remove(score);
        }
    }

    internal override void SaveTo(IJsonWriter writer)
    {
        using (writer.BeginArray())
        {
            foreach (Score score in GetScores())
            {
                score.SaveTo(writer);
            }
        }
    }

    /// <summary>
    /// Non-array JSON is ignored; loaded scores are appended to those already queued.
    /// </summary>
    internal override void LoadFrom(IJsonValue json)
    {
        if (json != null && json.IsEnumerable)
        {
            foreach (IJsonValue element in json.ArrayItems)
            {
                Enqueue(new Score(element));
            }
        }
    }
}
