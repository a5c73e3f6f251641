using System.Globalization;
using System.Threading;

/// <summary>
/// The receiving end of a request: the connection matches each reply to its handler by the
/// expected reply type and the request id, then hands the reply to ProcessResult.
/// </summary>
internal abstract class RequestHandler
{
	private static int lastRequestId;
	private readonly string requestId;

	protected RequestHandler()
	{
		// Ids are unique within the process; they are sent with the request and echoed in the reply.
		requestId = Interlocked.Increment(ref lastRequestId).ToString(CultureInfo.InvariantCulture);
	}

	public string GetRequestId()
	{
		return requestId;
	}

	/// <summary>
	/// The type a reply to this request must carry.
	/// </summary>
	public abstract string GetExpectedType();

	public abstract void ProcessResult(IResponse response);
}
