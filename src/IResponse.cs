using System.Globalization;
using System.Net;

/// <summary>
/// One reply from the server: a JSON object (the envelope) with the type, the request id, the
/// payload under "body", the reply headers under "headers" and, for an error, "error" (message)
/// and "error_code" (ErrorCode value) with "error_detail" (flags that refine it). The HTTP status
/// of the reply is set by the connection.
/// </summary>
internal class IResponse
{
	private readonly IJsonValue json;
	private HttpStatusCode httpStatus = HttpStatusCode.OK;
	private string httpStatusText;
	private string errorMessage;
	private int errorCode;
	private uint errorDetail;
	private bool hasError;

	public IResponse(IJsonValue json)
	{
		this.json = json;
		ReadFrom(json);
	}

	/// <summary>
	/// Reads the error part of the envelope.
	/// </summary>
	protected virtual void ReadFrom(IJsonValue json)
	{
		hasError = Has(json, "error");
		errorMessage = hasError ? json["error"].StringValue : null;
		errorCode = Has(json, "error_code") ? json["error_code"].Int32Value : 0;
		errorDetail = Has(json, "error_detail") ? json["error_detail"].UInt32Value : 0;
	}

	private static bool Has(IJsonValue value, string key)
	{
		return value != null && value.IsObject() && value.Contains(key);
	}

	internal void SetHttpStatus(HttpStatusCode status, string statusText)
	{
		httpStatus = status;
		httpStatusText = statusText;
	}

	public HttpStatusCode GetHttpStatus()
	{
		return httpStatus;
	}

	public string GetHttpStatusText()
	{
		return string.IsNullOrEmpty(httpStatusText) ? httpStatus.ToString() : httpStatusText;
	}

	/// <summary>
	/// The whole envelope.
	/// </summary>
	public IJsonValue GetJson()
	{
		return json;
	}

	public string GetMessageType()
	{
		return Has(json, StringTable.Get(-1558472077)) ? json[StringTable.Get(-1558472077)].StringValue : null;
	}

	public string GetRequestId()
	{
		return Has(json, StringTable.Get(-1558472257)) ? json[StringTable.Get(-1558472257)].StringValue : null;
	}

	/// <summary>
	/// The payload: an object or an array, or null when the reply carries none.
	/// </summary>
	public IJsonValue GetBody()
	{
		return Has(json, "body") ? json["body"] : null;
	}

	public IJsonValue Body()
	{
		return GetBody();
	}

	public IJsonValue GetHeaders()
	{
		return Has(json, "headers") ? json["headers"] : null;
	}

	/// <summary>
	/// The terms in force on the server, from the reply headers; null when there are none.
	/// </summary>
	public string GetTerms()
	{
		IJsonValue headers = GetHeaders();
		return Has(headers, StringTable.Get(-1558458567)) ? headers[StringTable.Get(-1558458567)].StringValue : null;
	}

	public virtual string GetClientId()
	{
		IJsonValue body = GetBody();
		return Has(body, "client_id") ? body["client_id"].StringValue : null;
	}

	public bool HasError()
	{
		return hasError;
	}

	public string GetErrorMessage()
	{
		return errorMessage;
	}

	public int GetErrorCode()
	{
		return errorCode;
	}

	public uint GetErrorDetail()
	{
		return errorDetail;
	}

	/// <summary>
	/// A reply succeeds when its HTTP status is 2xx and it carries no error.
	/// </summary>
	public bool IsSuccess()
	{
		return !hasError && (int)httpStatus >= 200 && (int)httpStatus <= 299;
	}

	public string GetDescription()
	{
		return string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2} {3})", GetMessageType(), GetRequestId(), (int)httpStatus, GetHttpStatusText());
	}
}
