using System.Net;

/// <summary>
/// Where one reply is going: the handler that waits for it and the HTTP status it came with.
/// </summary>
internal sealed class StepContext
{
	private readonly RequestHandler handler;
	private readonly HttpStatusCode status;
	private readonly string statusText;

	public StepContext(RequestHandler handler, HttpStatusCode status, string statusText)
	{
		this.handler = handler;
		this.status = status;
		this.statusText = statusText;
	}

	public RequestHandler GetHandler()
	{
		return handler;
	}

	public HttpStatusCode GetStatus()
	{
		return status;
	}

	public string GetStatusText()
	{
		return statusText;
	}
}
