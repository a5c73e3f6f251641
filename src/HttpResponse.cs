using System;
using System.IO;
using System.Net;

/// <summary>
/// The outcome of one HTTP exchange: the uploader that made it, the status and its text, and the
/// body as text, as bytes or as a stream, depending on the BodyFormat the request asked for.
/// </summary>
internal sealed class HttpResponse : EventArgs
{
	private readonly IImageUploader source;
	private readonly HttpStatusCode statusCode;
	private readonly string statusDescription;
	private readonly string content;
	private readonly byte[] rawContent;
	private readonly Stream stream;

	public HttpResponse(IImageUploader source, HttpStatusCode statusCode, string statusDescription)
		: this(source, statusCode, statusDescription, null, null, null)
	{
	}

	public HttpResponse(IImageUploader source, HttpStatusCode statusCode, string statusDescription, string content, byte[] rawContent, Stream stream)
	{
		this.source = source;
		this.statusCode = statusCode;
		this.statusDescription = statusDescription;
		this.content = content;
		this.rawContent = rawContent;
		this.stream = stream;
	}

	public IImageUploader GetSource()
	{
		return source;
	}

	public HttpStatusCode GetStatusCode()
	{
		return statusCode;
	}

	public string GetStatusDescription()
	{
		return statusDescription;
	}

	public string GetContent()
	{
		return content;
	}

	public byte[] GetRawContent()
	{
		return rawContent;
	}

	public Stream GetStream()
	{
		return stream;
	}

	public string StringContent
	{
		get { return content; }
	}

	public byte[] RawContent
	{
		get { return rawContent; }
	}

	public HttpStatusCode HttpStatusCode
	{
		get { return statusCode; }
	}

	public string HttpStatusDescription
	{
		get { return statusDescription; }
	}
}
