using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Add/Remove handler pairs for the device fetched, updated and registered events, plus
/// UpdateDevice and RegisterDevice.
/// </summary>
internal interface IRequestTracker : IRequestController {
	void AddDeviceFetchedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void RemoveDeviceFetchedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void AddDeviceUpdatedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void RemoveDeviceUpdatedHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void AddDeviceRegisteredHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void RemoveDeviceRegisteredHandler(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	/// <summary>
	/// UpdateDevice takes the target device directly.
	/// </summary>
	void UpdateDevice(Device device);
	void UpdateDevice();
	void RegisterDevice();
}
