#pragma warning disable 1591

/// <summary>
/// Keeps a device record and raises one event per request kind: fetch (deviceFetched), update
/// (deviceUpdated) and registration (deviceRegistered).
/// </summary>
internal sealed class DeviceRequestController : global::AuthControllerBase, global::IRequestTracker, global::Pridavex.GarneMex.API.IRequestController
{
	private global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> deviceFetched;
	
	private global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> deviceUpdated;
	
	private global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> deviceRegistered;
	
	private global::Pridavex.GarneMex.API.Model.Device device;
	
	public DeviceRequestController(global::Pridavex.GarneMex.API.PridavexClient client) : base(client)
	{

		this.SetDevice(client.Session.Device);

	}
	
	/// <summary>
	/// The Add/Remove handler pairs for the fetched, updated and registered events each change one
	/// delegate under a lock on this.
	/// </summary>
	public void AddDeviceFetchedHandler(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceFetched += value;

		}

	}
	
	public void RemoveDeviceFetchedHandler(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceFetched -= value;

		}

	}
	
	public void AddDeviceUpdatedHandler(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceUpdated += value;

		}

	}
	
	public void RemoveDeviceUpdatedHandler(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceUpdated -= value;

		}

	}
	
	public void AddDeviceRegisteredHandler(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceRegistered += value;

		}

	}
	
	public void RemoveDeviceRegisteredHandler(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceRegistered -= value;

		}

	}
	
	public global::Pridavex.GarneMex.API.Model.Device Device
	{
		get
		{
			return this.device;
		}
	}
	
	private void SetDevice(global::Pridavex.GarneMex.API.Model.Device value)
	{

		this.device = value;

	}
	
	/// <summary>
	/// Called with the finished request on success: the record takes GetDevice(), falling back to GetRequestDevice(). The session device is touched only
	/// when the returned device has the session's unique ID.
	/// </summary>
	protected override void HandleRequestResult(global::RequestBase request, global::Pridavex.GarneMex.API.PridavexError error)
	{
		global::DeviceRequest deviceRequest = (global::DeviceRequest) request;

		if (deviceRequest != null)
		{

			this.SetDevice(deviceRequest.GetDevice() ?? deviceRequest.GetRequestDevice());

			if (deviceRequest.GetDevice() != null && this.Client.Session.Device.HasIdenticalUniqueID(deviceRequest.GetDevice().GetUniqueId()))
			{
				// A freed device for this session goes to Client.OnAppStatusOff() rather than being stored in
				// the session.
				if (deviceRequest.GetDevice().GetState() == global::Pridavex.GarneMex.API.Model.DeviceState.Freed)
				{

					this.Client.OnAppStatusOff();

				}
				else
				{

					this.Client.Session.SetDevice(deviceRequest.GetDevice());

				}

			}


		}
		else
		{

			// A failed or cancelled request clears the device record.
			this.SetDevice(null);

		}

	}
	
	public void FetchDevice()
	{
		global::DeviceFetchRequest request = new global::DeviceFetchRequest(this.Client.Game, this.Client.Session.Device, this.Client.GameConnection);

		request.AddCompletedHandler(new global::System.EventHandler<global::CollectionEventArgs>(this.OnFetchRequestCompleted));

		this.StartRequest(request);

	}
	
	private void OnFetchRequestCompleted(object sender, global::CollectionEventArgs args)
	{
		// Completion handlers see every state change; the event is raised once, at the end, after the result is handled.
		if (args.IsFinished())
		{
			this.OnRequestFinished((global::RequestBase) args.GetRequest());

			this.RaiseEvent(this.deviceFetched);

		}
	}
	
	/// <summary>
	/// Updates the session's own device (UpdateDevice treats null as that device).
	/// </summary>
	public void UpdateDevice()
	{

		this.UpdateDevice(null);

	}
	
	/// <summary>
	/// Throws ArgumentException when the device has no unique ID, and ArgumentOutOfRangeException
	/// when the ID differs from the session device. Only the session's own device can be updated.
	/// </summary>
	public void UpdateDevice(global::Pridavex.GarneMex.API.Model.Device device)
	{
		if (device == null)
		{

			device = this.Client.Session.Device;

		}
		if (!device.HasUniqueId())
		{

			throw new global::System.ArgumentException(global::StringTable.Get(-1558459479));

		}
		if (!this.Client.Session.Device.HasIdenticalUniqueID(device.GetUniqueId()))
		{

			throw new global::System.ArgumentOutOfRangeException(global::StringTable.Get(-1558467606));

		}
		global::DeviceRequest deviceRequest = new global::DeviceRequest(this.Client.Game, this.Client.Session.Device, this.Client.GameConnection);

		global::DeviceUpdateRequest updateRequest = new global::DeviceUpdateRequest(this.Client.Game, this.Client.Session.Device, device, this.Client.GameConnection);

		deviceRequest.AddStateChangedHandler(new global::System.EventHandler<global::DeviceRequestEventArgs>(this.OnChildDeviceRequestCompleted));

		// The child DeviceRequest is attached to the update request here. Its handler is
		// registered first so it sees the child's result.
		updateRequest.AddSubtask(deviceRequest);
		updateRequest.AddCompletedHandler(new global::System.EventHandler<global::CollectionEventArgs>(this.OnUpdateRequestCompleted));

		this.StartRequest(updateRequest);

	}
	
	private void OnUpdateRequestCompleted(object sender, global::CollectionEventArgs args)
	{
		// Completion handlers see every state change; the event is raised once, at the end, after the result is handled.
		if (args.IsFinished())
		{
			this.OnRequestFinished((global::RequestBase) args.GetRequest());

			this.RaiseEvent(this.deviceUpdated);

		}
	}
	
	/// <summary>
	/// The handler removes itself once the event args report true, so it runs only once per child
	/// request.
	/// </summary>
	private void OnChildDeviceRequestCompleted(object sender, global::CollectionEventArgs args)
	{
		if (args.IsFinished())
		{
			global::DeviceRequest deviceRequest = (global::DeviceRequest) args.GetRequest();

			deviceRequest.RemoveStateChangedHandler(new global::System.EventHandler<global::DeviceRequestEventArgs>(this.OnChildDeviceRequestCompleted));

			// The session is updated only for a device with a matching ID, but the record is
			// always set, even to null.
			if (deviceRequest.GetDevice() != null && this.Client.Session.Device.HasIdenticalUniqueID(deviceRequest.GetDevice().GetUniqueId()))
			{

				this.Client.Session.SetDevice(deviceRequest.GetDevice());

			}
			this.SetDevice(deviceRequest.GetDevice());

		}
	}
	
	public void RegisterDevice()
	{
		global::DeviceRequest request = new global::DeviceRequest(this.Client.Game, this.Client.Session.Device, this.Client.GameConnection);

		request.AddCompletedHandler(new global::System.EventHandler<global::CollectionEventArgs>(this.OnDeviceRequestCompleted));

		this.StartRequest(request);

	}
	
	private void OnDeviceRequestCompleted(object sender, global::CollectionEventArgs args)
	{
		// Completion handlers see every state change; the event is raised once, at the end, after the result is handled.
		if (args.IsFinished())
		{
			this.OnRequestFinished((global::RequestBase) args.GetRequest());

			this.RaiseEvent(this.deviceRegistered);

		}
	}
	

}
#pragma warning restore 1591
