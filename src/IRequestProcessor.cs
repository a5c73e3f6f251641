/*
 * Request controller that reports readiness, with Process and Complete each taking a request and
 * its DeviceRequestEventArgs.
 */
using Pridavex.GarneMex.API;

internal interface IRequestProcessor : IRequestController {
	bool IsReady();
	void Process(RequestBase request, DeviceRequestEventArgs args);
	void Complete(RequestBase request, DeviceRequestEventArgs args);
}
