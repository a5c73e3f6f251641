/*
 * Lists games for a user or in general. The constructor stores the list kind and a range, using
 * Range.Zero when none is given. BuildPath picks a user-specific context when the user has an ID
 * and a general one otherwise, then sets a search query for each kind except UserGames. The
 * device-based kinds match on the session device's ID. ParseItems accepts either a single object
 * holding "game" or an array whose items each hold "game".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

internal sealed class UserGamesRequest : ControllerRequest 
{
    #region Fields

    private GamesList gamesList;

    #endregion

    #region Constructors
    
    public UserGamesRequest(User objUser, GamesList objGamesList, Range objRange, IGameConnection connection)
        : base(null, objUser, connection)
    {
        this.SetGamesKind(objGamesList);
        
        this.SetRange(objRange ?? Range.Zero);
    }

	#endregion

	#region Properties

    public GamesList GetGamesKind()
    {
        return this.gamesList;
    }
    private void SetGamesKind(GamesList gamesList)
    {
        this.gamesList = gamesList;
    }
    
    #endregion
	
    #region Overridden Methods

    protected override void BuildPath()
    {
        // A null user, or one without an ID, falls back to the general context instead of a
        // per-user path.
        SetContext(((this.GetUser() != null) && this.GetUser().HasId()) ? StringTable.Get(-1558461609) + this.GetUser().ID + StringTable.Get(-1558461138) : StringTable.Get(-1558461227));

        switch (this.GetGamesKind())
        {
            case GamesList.All:
                SetSearchList(new SearchQuery(StringTable.Get(-1558461133))
                    .AddMatch("is_lca_game", SearchQuery.QueryValue.True)
                    .AddMatch("platform", "iPhone"));
                break;
            case GamesList.FeaturedForMyDevice:
                SetSearchList(new SearchQuery("featured_for_device", StringTable.Get(-1558461133))
                    .AddMatch("device_id", this.GetConnection().GetSession().Device.ID));
                break;
            case GamesList.FriendsWithTheSameDevice:
                SetSearchList(new SearchQuery("friends_with_device", StringTable.Get(-1558461133))
                    .AddMatch("device_id", this.GetConnection().GetSession().Device.ID));
                break;
            case GamesList.NewForMyDevice:
                SetSearchList(new SearchQuery("new_for_device", StringTable.Get(-1558461133))
                    .AddMatch("device_id", this.GetConnection().GetSession().Device.ID));
                break;
            case GamesList.PopularForMyDevice:
                SetSearchList(new SearchQuery("popular_for_device", StringTable.Get(-1558461133))
                    .AddMatch("device_id", this.GetConnection().GetSession().Device.ID));
                break;
            // No search query is set for this kind, so the request depends on the per-user context
            // alone.
            case GamesList.UserGames:
                break;
            default:
                throw new InvalidOperationException("unexpected GameItems type: " + this.GetGamesKind());
        }
    }

    protected override void WriteParameters(IJsonWriter writer)
    {
        // The range, and the search query that BuildPath sets for all kinds but UserGames.
        this.WriteRangeAndSearchList(writer);
    }

    protected override IList ParseItems(IResponse response)
    {
        List<Game> objList = new List<Game>();
        IJsonValue body = response.GetBody();

        if (body != null)
        {
            if (body.Contains("game"))
            {
                // A body that holds a single game gives a one-element list.
                objList.Add(new Game(body["game"]));
            }
            else
            {
                // Otherwise the body is treated as an array, and each item is expected to carry a
                // "game" field.
                foreach (IJsonValue objItem in response.GetBody().ArrayItems)
                {
                    objList.Add(new Game(objItem["game"]));
                }
            }
        }

        // A null body gives an empty list, never null.
        return objList;
    }

	#endregion
}
