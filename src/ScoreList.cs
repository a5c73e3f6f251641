/*
 * Keeps the current session user's most recent scores, at most 16, oldest first, and stores them
 * as a JSON array. AddScore and AddChallengeScore add a score and then save through
 * EncryptedFileStore with the session's game; Clear empties the list and saves. LoadFrom appends
 * scores read from stored JSON without saving again.
 */
using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

//
// INTERNAL - Session && Game
//
internal sealed class ScoreList : Entity, IPersistentState
{
    private readonly List<Score> _lastUserResults;
    private Session _session;
    
    internal ScoreList(Session session)
        : base("last_user_results") 
    {
        if(session == null)
        {
            throw new ArgumentNullException("session");
        }
        _lastUserResults = new List<Score>();
        SetSession(session);
    }
    
    public Session Session()
    {
        return _session;
    }
    
    private void SetSession(Session value)
    {
        _session = value;
    }
    
    public Score[] GetScores()
    {
        return _lastUserResults.ToArray();
    }
    
    public int GetCount()
    {
        return _lastUserResults.Count;
    }
    
    internal override void SaveTo(IJsonWriter writer)
    {
        using(writer.BeginArray())
        {
            foreach(Score score in _lastUserResults)
            {
                score.SaveTo(writer);
            }
        }
    }
    
    /// <summary>
    /// Each stored element becomes a Score for the session's user, with 0 as the last argument.
    /// Loading appends to what is already held instead of replacing it, the 16-entry cap still
    /// applies, and a non-array value is ignored.
    /// </summary>
    internal override void LoadFrom(IJsonValue json)
    {
        if (json.IsEnumerable)
        {
            foreach (IJsonValue element in json.ArrayItems)
            {
                Score score = new Score(element, Session().User, 0ul);
                AddLastUserResultPrivate(score);
            }              
        }   
    }
    
    internal override void SaveAll(IJsonWriter writer)
    {
        SaveTo(writer);
    }
    
    void IPersistentState.UpdateFromPersistentStorage(IJsonValue json)
    {
        LoadFrom(json);
    }
    
    internal void NotifyChanged()
    {
        EncryptedFileStore.SaveCountedRecord(this, Session().GetGame());
    }
    
    public void AddScore(Score score)
    {
        if(AddLastUserResultPrivate(score))
        {
            NotifyChanged();
        }
    }
    
    public void AddChallengeScore(Challenge challenge)
    {
        if(!challenge.HasId())
        {
            throw new ArgumentOutOfRangeException("challenge", "!challenge.IsValid");
        }
        // Only the side of the challenge owned by the current session is recorded; the contender
        // is checked first, and if neither side qualifies nothing is added or saved.
        if(challenge.Contender != null && challenge.Contender.OwnsCurrentSession && challenge.ContenderScore != null)
        {
            if(AddLastUserResultPrivate(challenge.ContenderScore))
            {
                NotifyChanged();
            }
        }
        else if(challenge.Contestant != null && challenge.Contestant.OwnsCurrentSession && challenge.ContestantScore != null)
        {
            if(AddLastUserResultPrivate(challenge.ContestantScore))
            {
                NotifyChanged();
            }
        }           
    }
    
    private bool AddLastUserResultPrivate(Score score)
    {
        if(score == null)
        {
            throw new ArgumentNullException("score");
        }
        
        if(!score.User.OwnsCurrentSession)
        {
            throw new ArgumentOutOfRangeException("score", "by user who doesn't own session");
        }
        
        // Drops from the front until there is room, so the oldest results go first. Example: with
        // 16 held, the first is removed and the new score becomes the 16th.
        while(_lastUserResults.Count >= 16)
        {
            _lastUserResults.RemoveAt(0);
        }
        _lastUserResults.Add(score);
        // Always true once validation passes; callers save on that result.
        return true;
    }
    
    public void Clear()
    {
        _lastUserResults.Clear();
        NotifyChanged();
    }
}
