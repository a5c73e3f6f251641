/*
 * Requests one game item of a game. The constructor checks the item and its game, stores the item
 * and an optional reference id, and starts with a zero range. BuildRequestUrl places the game and
 * item identifiers between fixed segments. WriteRequestBody sends an object that carries the
 * device id and the reference id, each only when present.
 */
using System;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

/// <summary>
/// A request that loads data for a game item.
/// </summary>
internal partial class GameItemRequest : ControllerRequest
{
    private GameItem gameItem;
    private string referenceId;
    private string localCurrency;

    /// <summary>
    /// The base receives the item's game through a null guard, so a null item reaches the
    /// ArgumentNullException below instead of failing while the base call's arguments are
    /// evaluated.
    /// </summary>
    internal GameItemRequest(GameItem gameItem, User user, Device device, string referenceId, IGameConnection connection) : base((gameItem != null) ? gameItem.Game : null,
        user, device, connection)
    {
        if (gameItem == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558465114));
        }
        // The game must exist and carry an identifier because BuildRequestUrl reads GetGame().ID;
        // both failures throw ArgumentOutOfRangeException against the item parameter.
        if (gameItem.Game == null)
        {
            throw new ArgumentOutOfRangeException(StringTable.Get(-1558465114), StringTable.Get(-1558460697));
        }
        if (!gameItem.Game.HasId())
        {
            throw new ArgumentOutOfRangeException(StringTable.Get(-1558465114), StringTable.Get(-1558455353));
        }
        SetGameItem(gameItem);
        SetReferenceId(referenceId);
        SetRange(Range.Zero);
        SetName(StringTable.Get(-1558458748));
    }

    public GameItem GetGameItem()
    {
        return gameItem;
    }

    protected void SetGameItem(GameItem value)
    {
        gameItem = value;
    }

    protected void SetLocalCurrency(string value)
    {
        localCurrency = value;
    }

    public String GetReferenceId()
    {
        return referenceId;
    }

    private void SetReferenceId(String value)
    {
        referenceId = value;
    }

    protected override void BuildRequestUrl()
    {
        // The five segments are prefix, game ID, separator, item ID and suffix.
        string[] parts = new string[5];
        parts[0] = StringTable.Get(-1558461868);
        parts[1] = GetGame().ID;
        parts[2] = StringTable.Get(-1558460634);
        parts[3] = GetGameItem().ID;
        parts[4] = StringTable.Get(-1558447235);
        SetUrl(string.Concat(parts));
    }

    protected override void WriteRequestBody(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            // A detail request is built without a device, so the device id is sent only when set.
            if (GetDevice() != null)
            {
                writer.WriteProperty(StringTable.Get(-1558469969), GetDevice().ID);
            }
            // An empty reference id is treated like null and left out of the body.
            if (!string.IsNullOrEmpty(GetReferenceId()))
            {
                writer.WriteProperty(StringTable.Get(-1558477351), this.GetReferenceId());
            }
        }
    }
}
