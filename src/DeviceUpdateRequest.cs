using Pridavex.GarneMex.API.Model;

/// <summary>
/// Sends new data for the session's device. The reply must describe the same device (same unique
/// id); the device it describes is then available through GetDevice.
/// </summary>
internal sealed class DeviceUpdateRequest : DeviceRequest
{
	public DeviceUpdateRequest(Game game, Device device, Device update, IGameConnection connection) : base(game, device, update, connection)
	{
		SetHttpMethod(StringTable.Get(-1558458748));
	}
}
