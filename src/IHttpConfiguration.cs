/*
 * Supplies the app ID, user agent and base URL, and creates an image uploader for a URL and game.
 */
using System.Text;

internal interface IHttpConfiguration {
	string GetAppId();
	string GetUserAgent();
	string GetBaseUrl();
	IImageUploader CreateUploader(string url, Encoding encoding, string contentType, GameDescriptor game);
	string ResolveAppValue(string value);
}
