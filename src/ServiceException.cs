using System;

/// <summary>
/// A reply that breaks the envelope rules (no type, wrong type or wrong request id), with the
/// handler, the parsed reply and the JSON it came from.
/// </summary>
internal sealed class ServiceException : Exception
{
	private readonly RequestHandler handler;
	private readonly IResponse response;
	private readonly IJsonValue json;

	public ServiceException(string message) : this(message, null, null, null)
	{
	}

	public ServiceException(string message, RequestHandler handler, IResponse response, IJsonValue json) : base(message)
	{
		this.handler = handler;
		this.response = response;
		this.json = json;
	}

	public RequestHandler GetHandler()
	{
		return handler;
	}

	public IResponse GetResponse()
	{
		return response;
	}

	public IJsonValue GetJson()
	{
		return json;
	}
}
