using System;
using System.Net;

/// <summary>
/// Handler overloads register callbacks (Upload/Caption add the completed/failed handler,
/// Download/Location remove it); string overloads set targets, payload and options. In the
/// transfer overloads the first string is the HTTP method: the address is the one the uploader
/// was made for. Upload transfers before it returns, Download in the background.
/// </summary>
internal interface IImageUploader {
	void Upload(EventHandler<HttpResponse> handler);
	void Download(EventHandler<HttpResponse> handler);
	void Caption(EventHandler<HttpResponse> handler);
	void Location(EventHandler<HttpResponse> handler);
	void Upload(string url, string body);
	void Upload(string url);
	void Upload(string url, BodyFormat format);
	void Upload(string url, byte[] data, string contentType, BodyFormat format);
	/// <summary>
	/// The length overload lets only a prefix of the data buffer be sent.
	/// </summary>
	void Upload(string url, byte[] data, int length, string contentType, BodyFormat format);
	void Upload(string url, string body, string contentType, BodyFormat format);
	void Download(string url, BodyFormat format);
	void Download(string url, byte[] data, string contentType, BodyFormat format);
	void Download(string url, byte[] data, int length, string contentType, BodyFormat format);
	void Download(string url, string body, string contentType, BodyFormat format);
	/// <summary>
	/// Timeout, credentials and state object are set before the transfer starts.
	/// </summary>
	void Upload(int timeout);
	void Upload(NetworkCredential credential);
	void Download(string value);
	void Upload(object state);
	/// <summary>
	/// The parameterless Download and Caption overloads read back values set by their one-argument
	/// counterparts.
	/// </summary>
	string Download();
	void Caption(string caption);
	string Caption();
	void Location(string location);
	int Timeout { get; set; }
	object Tag { get; set; }
	NetworkCredential NetworkCredential { get; set; }
	void Cancel();
}
