using Pridavex.GarneMex.API.Model;

internal abstract partial class NetworkRequest
{
	protected void OnNavigated(object sender, WebBrowserEventArgs args)
	{
		// Navigations from any other or replaced browser, or without a URL, are ignored.
		if (GetBrowser() != null && sender == GetBrowser() && args != null && args.Url != null)
		{
			Log.WriteInfo(string.Concat(StringTable.Get(-1558451338), args.Url, StringTable.Get(-1558471006)));
			HandleNavigation(args);
		}
	}
}
