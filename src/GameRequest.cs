using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads the record of one game, by the game's ID. The reply holds the game under "game", as a
/// single result of UserGamesRequest does.
/// </summary>
internal sealed class GameRequest : ControllerRequest
{
    #region Constructors

    public GameRequest(Game objGame, IGameConnection connection)
        : base(objGame, null, connection)
    {
        if (objGame == null)
        {
            throw new ArgumentNullException("game");
        }
        if (!objGame.IsValid)
        {
            throw new ArgumentOutOfRangeException("game");
        }
    }

    #endregion

    #region Overridden Methods

    protected override void BuildPath()
    {
        SetContext(StringTable.Get(-1558461868) + this.GetGame().ID);
    }

    protected override IList ParseItems(IResponse response)
    {
        List<Game> objList = new List<Game>();
        objList.Add(new Game(response.GetBody()["game"]));
        return objList;
    }

    #endregion
}
