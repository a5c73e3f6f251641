using System;
using System.Net;

/// <summary>
/// Handler methods register callbacks (AddCompletedHandler/AddFailedHandler add the completed/failed handler,
/// RemoveCompletedHandler/RemoveFailedHandler remove it); the setters set headers and options. In the
/// transfer overloads the first string is the HTTP method: the address is the one the uploader
/// was made for. Send transfers before it returns, SendAsync in the background.
/// </summary>
internal interface IImageUploader {
	void AddCompletedHandler(EventHandler<HttpResponse> handler);
	void RemoveCompletedHandler(EventHandler<HttpResponse> handler);
	void AddFailedHandler(EventHandler<HttpResponse> handler);
	void RemoveFailedHandler(EventHandler<HttpResponse> handler);
	void Send(string method, string body);
	void Send(string method);
	void Send(string method, BodyFormat format);
	void Send(string method, byte[] data, string contentType, BodyFormat format);
	/// <summary>
	/// The length overload lets only a prefix of the data buffer be sent.
	/// </summary>
	void Send(string method, byte[] data, int length, string contentType, BodyFormat format);
	void Send(string method, string body, string contentType, BodyFormat format);
	void SendAsync(string method, BodyFormat format);
	void SendAsync(string method, byte[] data, string contentType, BodyFormat format);
	void SendAsync(string method, byte[] data, int length, string contentType, BodyFormat format);
	void SendAsync(string method, string body, string contentType, BodyFormat format);
	/// <summary>
	/// Timeout, credentials and state object are set before the transfer starts.
	/// </summary>
	void SetTimeout(int timeout);
	void SetCredential(NetworkCredential credential);
	void SetContentType(string value);
	void SetTag(object state);
	/// <summary>
	/// GetContentType and GetMessageName read back values set by their one-argument
	/// counterparts.
	/// </summary>
	string GetContentType();
	void SetMessageName(string messageName);
	string GetMessageName();
	void SetRequestId(string requestId);
	int Timeout { get; set; }
	object Tag { get; set; }
	NetworkCredential NetworkCredential { get; set; }
	void Cancel();
}
