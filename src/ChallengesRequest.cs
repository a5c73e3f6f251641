using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Lists the challenges of a game, for a user or for the whole game. The ChallengesList kind
/// picks the open ones or the history.
/// </summary>
internal sealed class ChallengesRequest : ControllerRequest
{
    #region Fields

    private ChallengesList challengesList;

    #endregion

    #region Constructors

    public ChallengesRequest(Game objGame, User objUser, ChallengesList objChallengesList, Range objRange, IGameConnection connection)
        : base(objGame, objUser, connection)
    {
        if (objGame == null)
        {
            throw new ArgumentNullException("objGame");
        }
        this.SetChallengesKind(objChallengesList);
        this.SetRange(objRange);
    }

    #endregion

    #region Properties

    public ChallengesList GetChallengesKind()
    {
        return this.challengesList;
    }
    private void SetChallengesKind(ChallengesList challengesList)
    {
        this.challengesList = challengesList;
    }

    #endregion

    #region Overridden Methods

    protected override void BuildPath()
    {
        // A non-null, valid user scopes the path to that user's ID. Otherwise the game's whole
        // list is asked for. An unexpected kind throws here, when the path is built.
        string path = StringTable.Get(-1558461868) + this.GetGame().ID + (((this.GetUser() != null) && this.GetUser().HasId()) ? StringTable.Get(-1558461815) + this.GetUser().ID : string.Empty);
        switch (this.GetChallengesKind())
        {
            case ChallengesList.Open:
                SetContext(path + "/challenges/open");
                break;
            case ChallengesList.History:
                SetContext(path + "/challenges/history");
                break;
            default:
                throw new InvalidOperationException("unexpected Challenges type: " + this.GetChallengesKind());
        }
    }

    protected override void WriteParameters(IJsonWriter writer)
    {
        // The range; no search list is set for challenges.
        this.WriteRangeAndSearchList(writer);
    }

    /// <summary>
    /// A null result gives an empty list. Each item must wrap a challenge entry; the session's user
    /// takes its own place in the challenges.
    /// </summary>
    protected override IList ParseItems(IResponse response)
    {
        List<Challenge> objList = new List<Challenge>();
        IJsonValue body = response.GetBody();

        if (body != null)
        {
            foreach (IJsonValue objItem in body.ArrayItems)
            {
                objList.Add(new Challenge(objItem[StringTable.Get(-1558465903)], this.GetGame(), this.GetConnection().GetSession().User));
            }
        }

        return objList;
    }

    #endregion
}
