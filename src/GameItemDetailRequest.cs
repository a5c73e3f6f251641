/*
 * Requests the details of a single game item; the constructor sets the local currency from a
 * string-table entry.
 */
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal sealed partial class GameItemDetailRequest : GameItemRequest
{
    #region Constructors

    internal GameItemDetailRequest(GameItem objGameItem, User objUser, IGameConnection connection)
        : base(objGameItem, objUser, null, null, connection)
    {
        this.SetLocalCurrency(StringTable.Get(-1558461590));
    }

    #endregion

    /// <summary>
    /// The game the target item belongs to.
    /// </summary>
    public Game GetOwnerGame()
    {
        return this.GetGameItem().Game;
    }

    #region Overridden Methods

    protected override void BuildPath()
    {
        // Both IDs come from the item, so the item's Game must be set before the path is built.
        this.SetContext(StringTable.Get(-1558461868) + this.GetOwnerGame().ID + StringTable.Get(-1558460634) + this.GetGameItem().ID + StringTable.Get(-1558460668));
    }

    #endregion
}
