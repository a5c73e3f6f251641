using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads the server's record of a device, addressed by its unique id. Nothing is sent in the body;
/// the reply is read like a DeviceRequest reply.
/// </summary>
internal sealed class DeviceFetchRequest : DeviceRequest
{
	public DeviceFetchRequest(Game game, Device device, IGameConnection connection) : base(game, device, device, connection)
	{
		// A fetch only reads, so it keeps the default method instead of the registering one.
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + GetGame().ID + DevicePath + "/" + GetDevice().GetUniqueId());
	}

	protected override void WriteBody(IJsonWriter writer)
	{
	}
}
