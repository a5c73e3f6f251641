/// <summary>
/// The reply that registers a push type: the payload's type field names it.
/// </summary>
internal sealed class ListAddResponse : IResponse
{
	public ListAddResponse(IJsonValue json) : base(json)
	{
	}

	public string GetAddedType()
	{
		IJsonValue body = GetBody();
		return body != null && body.Contains(StringTable.Get(-1558472077)) ? body[StringTable.Get(-1558472077)].StringValue : null;
	}
}
