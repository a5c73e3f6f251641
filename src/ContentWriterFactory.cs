/*
 * An IHttpConfiguration that returns null for app ID, user agent and base URL, and passes its
 * uploader arguments straight to HttpRequestClient.
 */
#pragma warning disable 1591

internal sealed class ContentWriterFactory : global::IHttpConfiguration
{

	public ContentWriterFactory()
	{

	}
	
	public string GetAppId()
	{
		return null;
	}
	
	public string GetUserAgent()
	{
		return null;
	}
	
	public string GetBaseUrl()
	{
		return null;
	}
	
	public global::IImageUploader CreateUploader(string a, global::System.Text.Encoding b, string c, global::GameDescriptor d)
	{
		return new global::HttpRequestClient(a, b, c, d);
	}
	
	public string ResolveAppValue(string a)
	{

		// Ignores the argument and returns ToString().
		return this.ToString();

	}
	

}
#pragma warning restore 1591
