/*
 * Builds game items from the array stored under one key in the response body, creating each item
 * with GameItem.Create for the request's game from an object nested under a second key;
 * ControllerRequest.HandleResponse then trims the list to the requested range.
 */
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Builds the list of game items from a response.
/// </summary>
internal sealed partial class GameItemsRequest : ControllerRequest
{
    protected override IList CreateItemList(IResponse response)
    {
        List<GameItem> gameItems = new List<GameItem>();

        Log.WriteInfo(StringTable.Get(-1558461293));
        if (response != null && response.GetBody() != null && response.GetBody().Contains(StringTable.Get(-1558472912)))
        {
            GameItem gameItem;
            foreach (IJsonValue value in response.GetBody()[StringTable.Get(-1558472912)].ArrayItems)
            {
                if (value.Contains(StringTable.Get(-1558465114)))
                {
                    // Entries without the nested key, or for which Create returns null, are
                    // skipped. A missing body or array key gives an empty list.
                    gameItem = GameItem.Create(GetGame(), value[StringTable.Get(-1558465114)]);
                    if (gameItem != null)
                    {
                        gameItems.Add(gameItem);
                    }
                }
            }
        }
        return gameItems;
    }
}
