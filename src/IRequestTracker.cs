using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Each lifecycle operation exists twice: with an event handler and, for Start, Stop and Abort,
/// without one.
/// </summary>
internal interface IRequestTracker : IRequestController {
	void Start(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void Stop(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void Abort(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void Pause(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void Resume(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	void Retry(EventHandler<RequestControllerEventArgs<IRequestTracker>> handler);
	/// <summary>
	/// Start without a handler takes the target device directly.
	/// </summary>
	void Start(Device device);
	void Stop();
	void Abort();
}
