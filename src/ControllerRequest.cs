using System.Collections;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Base class of requests that return a list of items limited to the requested range.
/// </summary>
internal abstract partial class ControllerRequest : RequestBase
{
    protected override void HandleResponse(IResponse response)
    {
        Log.WriteInfo(string.Format(StringTable.Get(-1558461900), Remove()));

        IList list = CreateItemList(response);

        SetHasMoreItems(false);

        // Range.Zero means no limit. Otherwise a longer list is cut from the end and HasMoreItems
        // is set. For example, a length of 10 and 11 items drops the last item.
        if (list.Count > GetRange().Length && GetRange() != Range.Zero)
        {
            SetHasMoreItems(true);
            while (list.Count > 0 && list.Count > GetRange().Length)
            {
                list.RemoveAt(list.Count - 1);
            }
        }

        SetItems(list);

        // OnItemsProcessed sees the trimmed list.
        OnItemsProcessed(response);

        Log.WriteInfo(StringTable.Get(-1558461931) + (GetItems() != null ? GetItems().Count : 0) + StringTable.Get(-1558472917));
        SetState(RequestState.FinishedWithSuccess);
    }
}
