/// <summary>
/// The login (profile) reply; its payload carries the client id that the connection keeps.
/// </summary>
internal sealed class ProfileResponse : IResponse
{
	public ProfileResponse(IJsonValue json) : base(json)
	{
	}
}
