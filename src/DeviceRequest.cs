using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal class DeviceRequest : RequestBase
{
	protected override void HandleDeviceResponse(IResponse response)
	{
		Device device = new Device(GetDevice(), response.GetStrings()[StringTable.Get(-1558467606)], response.GetJson()[StringTable.Get(-1558469630), 0].Int32Value, GetDevice().IsActive());
		// A response for a different device ends in RegistrationError and leaves the stored device
		// unchanged. The local active flag is carried over.
		if (!GetDevice().HasIdenticalUniqueID(device.GetUniqueId()))
		{
			Log.WriteInfo(StringTable.Get(-1558462045));
			SetError(new PridavexError(StringTable.Get(-1558461979), StatusCode.RegistrationError));
			SetState(RequestState.FinishedWithFailure);
			return;
		}
		SetDevice(device);
		SetState(RequestState.FinishedWithSuccess);
	}
}
