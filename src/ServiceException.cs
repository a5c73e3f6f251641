using System;

/// <summary>
/// A reply that breaks the envelope rules (no type, wrong type or wrong request id).
/// </summary>
internal sealed class ServiceException : Exception
{
	public ServiceException(string message) : base(message)
	{
	}

	public ServiceException(string message, RequestHandler handler, IResponse response, IJsonValue json) : base(message)
	{
	}
}
