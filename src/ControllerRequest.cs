using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Base class of requests that return a list of items limited to the requested range.
/// </summary>
internal abstract partial class ControllerRequest : RequestBase
{
    protected override void HandleResponse(IResponse response)
    {
        Log.WriteInfo(string.Format(StringTable.Get(-1558461900), GetLogName()));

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

    private Game game;
    private Range range = Range.Zero;
    private IList items;
    private bool hasMoreItems;
    private SearchList searchList;

    protected ControllerRequest(Game game, User user, IGameConnection connection) : this(game, user, null, connection)
    {
    }

    protected ControllerRequest(Game game, User user, Device device, IGameConnection connection) : base(user, device, connection)
    {
        this.game = game;
    }

    public Game GetGame()
    {
        return game;
    }

    /// <summary>
    /// The part of the list asked for; Range.Zero asks for all of it.
    /// </summary>
    public Range GetRange()
    {
        return range;
    }

    public void SetRange(Range value)
    {
        range = value ?? Range.Zero;
    }

    public IList GetItems()
    {
        return items;
    }

    protected void SetItems(IList value)
    {
        items = value;
    }

    public bool HasMoreItems()
    {
        return hasMoreItems;
    }

    protected void SetHasMoreItems(bool value)
    {
        hasMoreItems = value;
    }

    protected void SetHasNextPage(bool value)
    {
        SetHasMoreItems(value);
    }

    public SearchList GetSearchList()
    {
        return searchList;
    }

    public void SetSearchList(SearchList value)
    {
        searchList = value;
    }

    /// <summary>
    /// Writes the range asked for: "offset" (its location) and "length". Range.Zero writes nothing.
    /// </summary>
    protected void WriteRange(IJsonWriter writer, Range value)
    {
        if (value == null || value == Range.Zero)
        {
            return;
        }
        writer.WriteProperty("offset", value.Location);
        writer.WriteProperty("length", value.Length);
    }

    /// <summary>
    /// Writes the parameters of a list: the range asked for and, when one is set, the search list
    /// under its key.
    /// </summary>
    protected void WriteRangeAndSearchList(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            this.WriteRange(writer, this.GetRange());
            this.WriteSearchList(writer);
        }
    }

    /// <summary>
    /// Writes the search list under its key, when one is set.
    /// </summary>
    protected void WriteSearchList(IJsonWriter writer)
    {
        if (this.GetSearchList() != null)
        {
            writer.WritePropertyName(StringTable.Get(-1558461307));
            this.GetSearchList().WriteBody(writer, this.GetConnection().GetSession());
        }
    }

    /// <summary>
    /// Writes the range still wanted: with items already held, it starts after them.
    /// </summary>
    protected void WriteRemainingRange(IJsonWriter writer, IList held)
    {
        if (held == null || held.Count == 0 || GetRange() == Range.Zero)
        {
            WriteRange(writer, GetRange());
            return;
        }
        WriteRange(writer, new Range(GetRange().Location + held.Count, GetRange().Length));
    }

    /// <summary>
    /// The list hooks chain: a request overrides the one it uses. With none, the reply's payload
    /// array is the list.
    /// </summary>
    protected virtual IList CreateItemList(IResponse response)
    {
        return ParseList(response);
    }

    protected virtual IList ParseList(IResponse response)
    {
        return ParseItems(response);
    }

    protected virtual IList ParseItems(IResponse response)
    {
        return ParseBodyArray(response);
    }

    protected virtual IList ParseBodyArray(IResponse response)
    {
        List<IJsonValue> list = new List<IJsonValue>();
        if (response.GetBody() != null && response.GetBody().IsEnumerable)
        {
            list.AddRange(response.GetBody().ArrayItems);
        }
        return list;
    }

    /// <summary>
    /// Called with the trimmed list in place, before the request succeeds.
    /// </summary>
    protected virtual void OnItemsProcessed(IResponse response)
    {
        Log.WriteDebug(GetLogName() + (HasMoreItems() ? " has more items" : " has all items"));
    }
}
