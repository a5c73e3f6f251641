using System.Net;
using Pridavex.GarneMex.API;

/// <summary>
/// The error state of one reply. A reply is an error when its HTTP status is not 2xx or its
/// envelope carries "error". The status code is the HTTP status (as StatusCode); an error body in
/// a 2xx reply counts as InvalidServerOperation. The error code is the envelope's "error_code",
/// its detail "error_detail".
/// </summary>
internal sealed class ServerError
{
	private readonly bool isError;
	private readonly HttpStatusCode httpStatus;
	private readonly string message;
	private readonly StatusCode statusCode;
	private readonly ErrorCode errorCode;
	private readonly uint errorDetail;

	public ServerError(IResponse response)
	{
		httpStatus = response.GetHttpStatus();
		bool badStatus = (int)httpStatus < 200 || (int)httpStatus > 299;
		isError = badStatus || response.HasError();
		if (isError)
		{
			message = response.GetErrorMessage() ?? response.GetHttpStatusText();
			statusCode = badStatus ? (StatusCode)httpStatus : StatusCode.InvalidServerOperation;
			errorCode = (ErrorCode)response.GetErrorCode();
			errorDetail = response.GetErrorDetail();
		}
		else
		{
			statusCode = (StatusCode)httpStatus;
			errorCode = ErrorCode.Undefined;
		}
	}

	public ServerError(HttpStatusCode httpStatus, string message, StatusCode statusCode, ErrorCode errorCode)
	{
		isError = true;
		this.httpStatus = httpStatus;
		this.message = message;
		this.statusCode = statusCode;
		this.errorCode = errorCode;
	}

	/// <summary>
	/// Wraps an error that the connection reported.
	/// </summary>
	public ServerError(PridavexError error)
	{
		isError = error != null;
		httpStatus = error != null ? (HttpStatusCode)error.Status : HttpStatusCode.OK;
		message = error != null ? error.Message : null;
		statusCode = error != null ? error.Status : StatusCode.Success;
		errorCode = error != null ? error.ErrorCode : ErrorCode.Undefined;
	}

	public bool IsError()
	{
		return isError;
	}

	public HttpStatusCode GetHttpStatus()
	{
		return httpStatus;
	}

	public StatusCode GetStatusCode()
	{
		return statusCode;
	}

	public ErrorCode GetErrorCode()
	{
		return errorCode;
	}

	public string GetMessage()
	{
		return message;
	}

	/// <summary>
	/// The error as the request reports it; no error gives null.
	/// </summary>
	public static implicit operator PridavexError(ServerError error)
	{
		if (error == null || !error.IsError())
		{
			return null;
		}
		return new PridavexError(error.GetMessage() ?? string.Empty, error.GetStatusCode(), error.GetErrorCode(), error.errorDetail, null, null);
	}
}
