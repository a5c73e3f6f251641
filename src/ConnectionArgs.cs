using System;
using System.Net;
using Pridavex.GarneMex.API;

/// <summary>
/// What a connection reports with its events: the HTTP status and its text, the raw reply, the
/// parsed JSON and reply where there are any, and the exception that ended it, if one did.
/// </summary>
internal sealed class ConnectionArgs : EventArgs
{
	private readonly object source;
	private readonly HttpStatusCode httpStatus;
	private readonly string message;
	private readonly string content;
	private readonly IJsonValue json;
	private readonly IResponse response;
	private readonly Exception exception;

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message)
		: this(source, httpStatus, message, null, null, null, null)
	{
	}

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, IJsonValue json)
		: this(source, httpStatus, message, content, json, null, null)
	{
	}

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, IJsonValue json, IResponse response)
		: this(source, httpStatus, message, content, json, response, null)
	{
	}

	public ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, Exception exception)
		: this(source, httpStatus, message, content, null, null, exception)
	{
	}

	private ConnectionArgs(object source, HttpStatusCode httpStatus, string message, string content, IJsonValue json, IResponse response, Exception exception)
	{
		this.source = source;
		this.httpStatus = httpStatus;
		this.message = message;
		this.content = content;
		this.json = json;
		this.response = response;
		this.exception = exception;
	}

	public object GetSource()
	{
		return source;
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
		return (StatusCode)(int)httpStatus;
	}

	public string GetMessage()
	{
		return message;
	}

	public string GetContent()
	{
		return content;
	}

	public IJsonValue GetJson()
	{
		return json;
	}

	public IResponse GetResponse()
	{
		return response;
	}

	public Exception GetException()
	{
		return exception;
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
