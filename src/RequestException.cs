using System;

/// <summary>
/// A response body that cannot be parsed.
/// </summary>
internal sealed class RequestException : Exception
{
	public RequestException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
