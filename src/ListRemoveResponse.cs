/// <summary>
/// The reply that unregisters a push type: the payload's type field names it.
/// </summary>
internal sealed class ListRemoveResponse : IResponse
{
	public ListRemoveResponse(IJsonValue json) : base(json)
	{
	}

	public string GetRemovedType()
	{
		IJsonValue body = GetBody();
		return body != null && body.Contains(StringTable.Get(-1558472077)) ? body[StringTable.Get(-1558472077)].StringValue : null;
	}
}
