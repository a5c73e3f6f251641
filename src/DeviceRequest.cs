using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal class DeviceRequest : RequestBase
{
	/// <summary>
	/// Path piece after the game id that names the device resource.
	/// </summary>
	protected const string DevicePath = "/device";

	private Game mGame;
	private Device mRequestDevice;

	/// <summary>
	/// Registers the given device for the game; the device returned by the server replaces it
	/// through GetDevice once the request succeeds.
	/// </summary>
	public DeviceRequest(Game game, Device device, IGameConnection connection) : this(game, device, device, connection)
	{
		SetHttpMethod(StringTable.Get(-1558461590));
	}

	/// <summary>
	/// requestDevice is the device whose data is sent; device is the one the reply is matched
	/// against. The HTTP method is left to the subclass (none set means the default one).
	/// </summary>
	protected DeviceRequest(Game game, Device device, Device requestDevice, IGameConnection connection) : base(null, device, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");
		if (device == null)
			throw new ArgumentNullException("device");

		mGame = game;
		mRequestDevice = requestDevice ?? device;
	}

	public Game GetGame()
	{
		return mGame;
	}

	/// <summary>
	/// The device whose data the request sends (the device given to the constructor, or the new
	/// data of an update).
	/// </summary>
	public Device GetRequestDevice()
	{
		return mRequestDevice;
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + GetGame().ID + DevicePath);
	}

	protected override void WriteBody(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			writer.WritePropertyName(StringTable.Get(-1558467606));
			GetRequestDevice().SaveTo(writer);
		}
	}

	protected override void HandleDeviceResponse(IResponse response)
	{
		Device device = new Device(GetDevice(), response.GetBody()[StringTable.Get(-1558467606)], response.GetJson()[StringTable.Get(-1558469630), 0].Int32Value, GetDevice().IsActive());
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
