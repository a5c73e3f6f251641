/*
 * Sends a raw request to a URL built by filling the placeholders of a template with values from
 * the connection and its session. The URL and body overrides are empty, so Execute does the work:
 * it sets the executing state, substitutes the values, and hands the final URL to the connection
 * together with a completion handler. ReadResponse marks success without reading the response.
 */
using System;
using System.Text;

/// <summary>
/// A request that loads raw content from a URL.
/// </summary>
internal sealed class UrlTemplateRequest : RequestBase
{
    private readonly string urlTemplate;

    public UrlTemplateRequest(string urlTemplate, IGameConnection connection) : base(null, null, connection)
    {
        // An empty template is rejected the same way as a null one.
        if (string.IsNullOrEmpty(urlTemplate))
        {
            throw new ArgumentNullException(StringTable.Get(-1558472450));
        }
        this.urlTemplate = urlTemplate;
    }

    protected override void BuildRequestUrl()
    {
    }

    protected override void WriteRequestBody(IJsonWriter writer)
    {
    }

    public override void Execute(IObservableSource source)
    {
        BuildRequestUrl();
        SetState(RequestState.Executing);

        // Each Replace swaps every occurrence of one placeholder. Session, currency, user and
        // device values become empty strings when the session, user or device is absent, so those
        // placeholders disappear instead of failing.
        StringBuilder builder = new StringBuilder(urlTemplate);
        builder
            .Replace(StringTable.Get(-1558447140), GetConnection().ClientID)
            .Replace(StringTable.Get(-1558448083), GetConnection().GetSessionToken())
            .Replace(StringTable.Get(-1558448065), GetConnection().GetSession() != null ? GetConnection().GetSession().ID : string.Empty)
            .Replace(StringTable.Get(-1558448114), GetConnection().GetSession() != null ? GetConnection().GetSession().Currency : string.Empty)
            .Replace(StringTable.Get(-1558448097), GetConnection().GetSession() != null && GetConnection().GetSession().User != null ?
                GetConnection().GetSession().User.ID : string.Empty)
            .Replace(StringTable.Get(-1558448018), GetConnection().GetSession() != null && GetConnection().GetSession().Device != null ?
                GetConnection().GetSession().Device.ID : string.Empty)
            .Replace(StringTable.Get(-1558448001), GetConnection().GetSession() != null && GetConnection().GetSession().Device != null ?
                GetConnection().GetSession().Device.GetUniqueId() : string.Empty);
        GetConnection().SendRawRequest(this, builder.ToString(), CreateCompletionHandler());
    }

    protected override void ReadResponse(IResponse response)
    {
        // The response content is not inspected, so any completed response counts as success.
        SetState(RequestState.FinishedWithSuccess);
    }
}
