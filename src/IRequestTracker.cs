using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Each lifecycle operation exists twice: with an event handler and, for Start, Stop and Abort,
/// without one.
/// </summary>
internal interface IRequestTracker : IRequestController {
	void AddDeviceFetchedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void RemoveDeviceFetchedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void AddDeviceUpdatedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void RemoveDeviceUpdatedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void AddDeviceRegisteredHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void RemoveDeviceRegisteredHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	/// <summary>
	/// Start without a handler takes the target device directly.
	/// </summary>
	void UpdateDevice(Device device);
	void UpdateDevice();
	void RegisterDevice();
}
