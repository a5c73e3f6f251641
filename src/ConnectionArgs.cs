using System;
using System.Net;
using Pridavex.GarneMex.API;

/// <summary>
/// What a connection reports with its events: the HTTP status and its text, the parsed reply
/// where there is one, and the exception that ended it, if one did.
/// </summary>
internal sealed class ConnectionArgs : EventArgs
{
	private readonly HttpStatusCode httpStatus;
	private readonly string message;
	private readonly IResponse response;
	private readonly Exception exception;

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message)
		: this(httpStatus, message, null, null)
	{
	}

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, IJsonValue json)
		: this(httpStatus, message, null, null)
	{
	}

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, IJsonValue json, IResponse response)
		: this(httpStatus, message, response, null)
	{
	}

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, Exception exception)
		: this(httpStatus, message, null, exception)
	{
	}

	private ConnectionArgs(HttpStatusCode httpStatus, string message, IResponse response, Exception exception)
	{
		this.httpStatus = httpStatus;
		this.message = message;
		this.response = response;
		this.exception = exception;
	}

	public HttpStatusCode GetHttpStatus()
	{
		return httpStatus;
	}

	/// <summary>
	/// The HTTP status read as the client's StatusCode.
	/// </summary>
	public StatusCode GetStatus()
	{
		return (StatusCode)httpStatus;
	}

	public string GetMessage()
	{
		return message;
	}

	public IResponse GetResponse()
	{
		return response;
	}

	/// <summary>
	/// The report as an error: its message (or the status name), the status and the exception.
	/// </summary>
	public PridavexError GetError()
	{
		string text = string.IsNullOrEmpty(message) ? httpStatus.ToString() : message;
		return new PridavexError(text, GetStatus(), ErrorCode.Undefined, exception);
	}
}
