/*
 * Lists a game's items, coin packs or downloadable content, optionally narrowed by tags and a
 * keyword. The constructor validates the game, tags and list kind before storing them, along with
 * a zero range and USD currency. BuildPath picks a search query per list kind, and SearchListQuery
 * adds a tag match whose field depends on the tag operator. WriteParameters then writes user,
 * session game, keyword, the search list stored by BuildPath and the session's device info into
 * one JSON object.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

internal sealed partial class GameItemsRequest : ControllerRequest
{
    #region Fields

    private GameItemsList itemsList;
    private string[] tags;
    private TagSearchOperator tagSearch;
    private string keyword;
    private string localCurrency;

    #endregion

    #region Constructors

    public GameItemsRequest(Game objGame, User objUser, Device objDevice, GameItemsList objItemList, string keyword, String[] objTags, TagSearchOperator tagSearchOperator, IGameConnection connection)
        : base(objGame, objUser, connection)
    {
        if (objGame == null)
        {
            throw new ArgumentNullException("game");
        }
        // A version is required because the DownloadableContent case filters on the target game's
        // Version.
        if (!objGame.IsValid || !objGame.HasVersion())
        {
            throw new ArgumentOutOfRangeException("game");
        }
        // Null is rejected, but an empty array is allowed and means no tag filter, since
        // SearchListQuery skips matching when Length is 0.
        if (objTags == null)
        {
            throw new ArgumentNullException("tags");
        }
        // Unknown is rejected here; BuildPath throws for any other kind it does not list.
        if (objItemList == GameItemsList.Unknown)
        {
            throw new ArgumentOutOfRangeException("game items type", "must be explicitly set");
        }

        this.SetDevice(objDevice);
        this.SetLocalCurrency("USD");
        
        this.SetRange(Range.Zero);

        this.SetItemsList(objItemList);
        this.SetKeyword(keyword);
        this.SetTags(objTags);
        this.SetTagSearch(tagSearchOperator);
    }

    #endregion

    #region Properties

    public GameItemsList GetListKind()
    {
        return this.itemsList;
    }
    private void SetItemsList(GameItemsList itemsList)
    {
        this.itemsList = itemsList;
    }

    public String[] GetTags()
    {
        return this.tags;
    }
    private void SetTags(string[] tags)
    {
        this.tags = tags;
    }

    public TagSearchOperator GetTagOperator()
    {
        return this.tagSearch;
    }
    private void SetTagSearch(TagSearchOperator tagSearch)
    {
        this.tagSearch = tagSearch;
    }

    public String GetKeyword()
    {
        return this.keyword;
    }
    private void SetKeyword(String keyword)
    {
        this.keyword = keyword;
    }

    /// <summary>
    /// The game whose items are listed (the game given to the constructor).
    /// </summary>
    public Game GetTargetGame()
    {
        return this.GetGame();
    }

    /// <summary>
    /// The game the session runs.
    /// </summary>
    public Game GetSessionGame()
    {
        return this.GetConnection().GetSession().GetGame();
    }

    private void SetLocalCurrency(string localCurrency)
    {
        this.localCurrency = localCurrency;
    }

    #endregion
    #region Overridden Methods

    protected override void BuildPath()
    {
        // The per-kind search query below is built after this context and does not replace it.
        this.SetContext(StringTable.Get(-1558461868) + this.GetTargetGame().ID + "/");

        switch (this.GetListKind())
        {
            case GameItemsList.CoinPacks:
                this.SetSearchList(this.SearchListQuery(StringTable.Get(-1558460478), StringTable.Get(-1558460451)));
                break;
            case GameItemsList.DownloadableContent:
                // Filters on the target game's version so only content for that version matches;
                // the all-versions kind below omits this filter.
                this.SetSearchList(this.SearchListQuery(StringTable.Get(-1558461389), StringTable.Get(-1558460451))
                .AddFilter(StringTable.Get(-1558461430), this.GetTargetGame().Version.ToString()));
                break;
            case GameItemsList.DownloadableContentForAllGameVersions:
                this.SetSearchList(this.SearchListQuery(StringTable.Get(-1558461389), StringTable.Get(-1558460451)));
                break;
            default:
                // Any enum value besides the three listed ends here, so a new list kind needs its
                // own case.
                throw new InvalidOperationException("unexpected GameItems type: " + this.GetListKind());
        }
    }

    private SearchQuery SearchListQuery(String path, String context)
    {
        SearchQuery objSearchListQuery = new SearchQuery(path, context);

        // For tags {"a","b"}, RequiresAll adds a match on "tags" and RequiresOneOrMore a match on
        // "tag_ids"; with no tags neither field is sent and the operator is not checked.
        if (this.GetTags().Length > 0)
        {
            switch (this.GetTagOperator())
            {
                case TagSearchOperator.RequiresAll:
                    objSearchListQuery.AddMatch("tags", this.GetTags());

                    break;
                case TagSearchOperator.RequiresOneOrMore:
                    objSearchListQuery.AddMatch("tag_ids", this.GetTags());
                    break;
                default:
                    throw new InvalidOperationException("unexpected tag search type: " + this.GetTagOperator());
            }
        }

        return objSearchListQuery;
    }

    protected override void WriteParameters(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            writer.WriteProperty(StringTable.Get(-1558463463), this.GetUser().ID);
            // The session's game is sent here, while the path uses the target game; the two can
            // differ.
            writer.WriteProperty(StringTable.Get(-1558469969), this.GetSessionGame().ID);

            // A null or empty keyword leaves the property out entirely.
            if (!string.IsNullOrEmpty(this.GetKeyword()))
            {
                writer.WriteProperty(StringTable.Get(-1558477351), this.GetKeyword());
            }

            // Each property name is written just before its value, which the session search list
            // and device info then write themselves, so these pairs must stay in this order.
            writer.WritePropertyName(StringTable.Get(-1558461307));
            this.GetSearchList().WriteBody(writer, this.GetConnection().GetSession());
            writer.WritePropertyName(StringTable.Get(-1558460675));
            this.GetConnection().GetSession().GetDeviceInfo().SaveTo(writer);
        }
    }
    #endregion
}
