using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// Lists activities: the general log, the log of a user's buddies, or the log of a game. The
/// ActivitiesList kind picks which. The request goes to the session's game, under the
/// activities resource that Activity.GetImageURL names.
/// </summary>
internal sealed class ActivitiesRequest : ControllerRequest
{
    #region Fields

    private ActivitiesList activitiesList;

    #endregion

    #region Constructors

    public ActivitiesRequest(User objUser, Game objGame, ActivitiesList objActivitiesList, Range objRange, IGameConnection connection)
        : base(objGame, objUser, connection)
    {
        this.SetActivitiesKind(objActivitiesList);
        this.SetRange(objRange);
    }

    #endregion

    #region Properties

    public ActivitiesList GetActivitiesKind()
    {
        return this.activitiesList;
    }
    private void SetActivitiesKind(ActivitiesList activitiesList)
    {
        this.activitiesList = activitiesList;
    }

    #endregion

    #region Overridden Methods

    protected override void BuildPath()
    {
        string gamePath = StringTable.Get(-1558461868) + this.GetConnection().GetSession().GetGame().ID;

        // The buddies' log is the user's; the game's log matches on the game's ID. An unexpected
        // kind throws here, when the path is built, not in the constructor.
        switch (this.GetActivitiesKind())
        {
            case ActivitiesList.General:
                SetContext(gamePath + "/activities");
                break;
            case ActivitiesList.Friends:
                SetContext(gamePath + StringTable.Get(-1558461815) + this.GetUser().ID + "/activities");
                break;
            case ActivitiesList.Game:
                SetContext(gamePath + "/activities");
                SetSearchList(new SearchQuery("game_activities").AddMatch("game_id", this.GetGame().ID));
                break;
            default:
                throw new InvalidOperationException("unexpected Activities type: " + this.GetActivitiesKind());
        }
    }

    protected override void WriteParameters(IJsonWriter writer)
    {
        // The search list is written only for the game's log.
        this.WriteRangeAndSearchList(writer);
    }

    protected override IList ParseList(IResponse response)
    {
        List<Activity> objList = new List<Activity>();
        IJsonValue body = response.GetBody();

        // A null result gives an empty list. Anything else is read as an array, and each item
        // wraps an activity under the key a user's last activity has.
        if (body != null)
        {
            foreach (IJsonValue objItem in body.ArrayItems)
            {
                objList.Add(new Activity(objItem[StringTable.Get(-1558469164)]));
            }
        }

        return objList;
    }

    #endregion
}
