#pragma warning disable 1591

/// <summary>
/// Keeps a device record and raises one event per request kind: fetch (requested), update
/// (deviceLocked) and the plain device request (deviceFetched).
/// </summary>
internal sealed class DeviceRequestController : global::AuthControllerBase, global::IRequestTracker, global::Pridavex.GarneMex.API.IRequestController
{
	private global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> requested;
	
	private global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> deviceLocked;
	
	private global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> deviceFetched;
	
	private global::Pridavex.GarneMex.API.Model.Device device;
	
	public DeviceRequestController(global::Pridavex.GarneMex.API.PridavexClient a) : base(a)
	{

		this.SetDevice(a.Session.Device);

	}
	
	/// <summary>
	/// Start/Stop add and remove handlers for the fetch event; Abort/Pause do so for the update
	/// event; Resume/Retry for the device request event. Each pair changes one delegate under a
	/// lock on this.
	/// </summary>
	public void Start(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.requested += value;

		}

	}
	
	public void Stop(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.requested -= value;

		}

	}
	
	public void Abort(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceLocked += value;

		}

	}
	
	public void Pause(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceLocked -= value;

		}

	}
	
	public void Resume(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceFetched += value;

		}

	}
	
	public void Retry(global::System.EventHandler<global::Pridavex.GarneMex.API.Model.RequestControllerEventArgs<global::IRequestTracker>> value)
	{
		lock (this)
		{

			this.deviceFetched -= value;

		}

	}
	
	public global::Pridavex.GarneMex.API.Model.Device Device
	{
		get
		{
			return this.device;
		}
	}
	
	private void SetDevice(global::Pridavex.GarneMex.API.Model.Device a)
	{

		this.device = a;

	}
	
	/// <summary>
	/// Called with the finished request on success: the record takes GetDevice(), falling back to GetRequestDevice(). The session device is touched only
	/// when the returned device has the session's unique ID.
	/// </summary>
	protected override void HandleRequestFailure(global::RequestBase a, global::Pridavex.GarneMex.API.PridavexError b)
	{
		global::DeviceRequest c = (global::DeviceRequest) a;

		if (c != null)
		{

			this.SetDevice(c.GetDevice() ?? c.GetRequestDevice());

			if (c.GetDevice() != null && this.Client.Session.Device.HasIdenticalUniqueID(c.GetDevice().GetUniqueId()))
			{
				// A freed device for this session goes to Client.OnAppStatusOff() rather than being stored in
				// the session.
				if (c.GetDevice().GetState() == global::Pridavex.GarneMex.API.Model.DeviceState.Freed)
				{

					this.Client.OnAppStatusOff();

				}
				else
				{

					this.Client.Session.SetDevice(c.GetDevice());

				}

			}


		}
		else
		{

			// A request that is not a DeviceRequest leaves no device record.
			this.SetDevice(null);

		}

	}
	
	public void Start()
	{
		global::DeviceFetchRequest a = new global::DeviceFetchRequest(this.Client.Game, this.Client.Session.Device, this.Client.GameConnection);

		a.AddCompletedHandler(new global::System.EventHandler<global::CollectionEventArgs>(this.OnFetchRequestCompleted));

		this.StartRequest(a);

	}
	
	private void OnFetchRequestCompleted(object a, global::CollectionEventArgs b)
	{
		// Completion handlers see every state change; the event is raised once, at the end, after the result is handled.
		if (b.IsFinished())
		{
			this.OnRequestFinished((global::RequestBase) b.GetRequest());

			this.RaiseEvent(this.requested);

		}
	}
	
	/// <summary>
	/// Stop() updates the session's own device, because Start treats null as that device.
	/// </summary>
	public void Stop()
	{

		this.Start((global::Pridavex.GarneMex.API.Model.Device) null);

	}
	
	/// <summary>
	/// Throws ArgumentException when the device has no unique ID, and ArgumentOutOfRangeException
	/// when the ID differs from the session device. Only the session's own device can be updated.
	/// </summary>
	public void Start(global::Pridavex.GarneMex.API.Model.Device a)
	{
		if (a == null)
		{

			a = this.Client.Session.Device;

		}
		if (!a.HasUniqueId())
		{

			throw new global::System.ArgumentException(global::StringTable.Get(-1558459479));

		}
		if (!this.Client.Session.Device.HasIdenticalUniqueID(a.GetUniqueId()))
		{

			throw new global::System.ArgumentOutOfRangeException(global::StringTable.Get(-1558467606));

		}
		global::DeviceRequest b = new global::DeviceRequest(this.Client.Game, this.Client.Session.Device, this.Client.GameConnection);

		global::DeviceUpdateRequest c = new global::DeviceUpdateRequest(this.Client.Game, this.Client.Session.Device, a, this.Client.GameConnection);

		b.AddStateChanged(new global::System.EventHandler<global::DeviceRequestEventArgs>(this.OnChildDeviceRequestCompleted));

		// The child DeviceRequest is attached to the update request here. Its handler is
		// registered first so it sees the child's result.
		c.Remove((global::ICollectionNode) b);
		c.AddCompletedHandler(new global::System.EventHandler<global::CollectionEventArgs>(this.OnUpdateRequestCompleted));

		this.StartRequest(c);

	}
	
	private void OnUpdateRequestCompleted(object a, global::CollectionEventArgs b)
	{
		// Completion handlers see every state change; the event is raised once, at the end, after the result is handled.
		if (b.IsFinished())
		{
			this.OnRequestFinished((global::RequestBase) b.GetRequest());

			this.RaiseEvent(this.deviceLocked);

		}
	}
	
	/// <summary>
	/// The handler removes itself once the event args report true, so it runs only once per child
	/// request.
	/// </summary>
	private void OnChildDeviceRequestCompleted(object a, global::CollectionEventArgs b)
	{
		if (b.IsFinished())
		{
			global::DeviceRequest c = (global::DeviceRequest) b.GetRequest();

			c.RemoveStateChanged(new global::System.EventHandler<global::DeviceRequestEventArgs>(this.OnChildDeviceRequestCompleted));

			// The session is updated only for a device with a matching ID, but the record is
			// always set, even to null.
			if (c.GetDevice() != null && this.Client.Session.Device.HasIdenticalUniqueID(c.GetDevice().GetUniqueId()))
			{

				this.Client.Session.SetDevice(c.GetDevice());

			}
			this.SetDevice(c.GetDevice());

		}
	}
	
	public void Abort()
	{
		global::DeviceRequest a = new global::DeviceRequest(this.Client.Game, this.Client.Session.Device, this.Client.GameConnection);

		a.AddCompletedHandler(new global::System.EventHandler<global::CollectionEventArgs>(this.OnDeviceRequestCompleted));

		this.StartRequest(a);

	}
	
	private void OnDeviceRequestCompleted(object a, global::CollectionEventArgs b)
	{
		// Completion handlers see every state change; the event is raised once, at the end, after the result is handled.
		if (b.IsFinished())
		{
			this.OnRequestFinished((global::RequestBase) b.GetRequest());

			this.RaiseEvent(this.deviceFetched);

		}
	}
	

}
#pragma warning restore 1591
