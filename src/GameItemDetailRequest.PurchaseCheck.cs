using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Checks that the response holds the purchased game item, and reads the item's details from it.
/// </summary>
internal sealed partial class GameItemDetailRequest : GameItemRequest
{
    /// <summary>
    /// Succeeds only when the nested item's ID matches the target item. A missing level or a
    /// different ID fails with GameItemNotPurchased. On success the target item is replaced by the
    /// purchased item's record, so the item's details are those the server holds.
    /// </summary>
    protected override void HandleResponse(IResponse response)
    {
        if (response.GetBody().Contains(StringTable.Get(-1558460654)))
        {
            IJsonValue body = response.GetBody()[StringTable.Get(-1558460654)];
            if (body != null && body.Contains(StringTable.Get(-1558467286)))
            {
                IJsonValue item = body[StringTable.Get(-1558467286)];
                if (item != null && GetGameItem().HasIdenticalID(item[StringTable.Get(-1558472257)].StringValue))
                {
                    SetGameItem(GameItem.Create(GetGame(), item));
                    SetState(RequestState.FinishedWithSuccess);
                    return;
                }
            }
        }

        Log.WriteError(StringTable.Get(-1558460568));

        SetError(new PridavexError(StringTable.Get(-1558460499), StatusCode.InvalidProductType, ErrorCode.GameItemNotPurchased));
        SetState(RequestState.FinishedWithFailure);
    }
}
