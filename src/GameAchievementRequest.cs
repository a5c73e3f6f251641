/*
 * Builds a request for a user's achievements in a game, tied to a payment info object. The URL
 * puts the game, user and payment info identifiers between fixed segments. The body is one object:
 * the serialized payment info, then the optional search options.
 */
using Pridavex.GarneMex.API.Model;

internal sealed class GameAchievementRequest : PaymentRequest
{
    private ISearchOptions searchOptions;

    /// <summary>
    /// Passes paymentInfo to the base as the payment info and null as the callback;
    /// BuildRequestUrl and WriteRequestBody both use GetPaymentInfo().
    /// </summary>
    public GameAchievementRequest(Game game, User user, IUserSession paymentInfo, ISearchOptions searchOptions, IGameConnection connection) : base(game, user, paymentInfo, null, connection)
    {
        SetSearchOptions(searchOptions);
        SetName(StringTable.Get(-1558462328));
    }

    public ISearchOptions GetSearchOptions()
    {
        return searchOptions;
    }

    private void SetSearchOptions(ISearchOptions value)
    {
        searchOptions = value;
    }

    protected override void BuildRequestUrl()
    {
        // The seven segments alternate fixed strings with identifiers: prefix, game ID, separator,
        // user ID, separator, payment info ID and suffix. string.Concat treats a null ID as an
        // empty string.
        string[] parts = new string[7];
        parts[0] = StringTable.Get(-1558461868);
        parts[1] = GetGame().ID;
        parts[2] = StringTable.Get(-1558461815);
        parts[3] = GetUser().ID;
        parts[4] = StringTable.Get(-1558447252);
        parts[5] = GetPaymentInfo().ID;
        parts[6] = StringTable.Get(-1558447211);
        SetUrl(string.Concat(parts));
    }

    protected override void WriteRequestBody(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            writer.WritePropertyName(StringTable.Get(-1558467185));
            GetPaymentInfo().SaveTo(writer);
            // Search options are optional and are written into the same object while it is still
            // open; without them the object holds only the payment info property.
            if (GetSearchOptions() != null)
            {
                GetSearchOptions().WriteTo(writer);
            }
        }
    }
}
