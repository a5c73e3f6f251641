namespace Pridavex.GarneMex.API.Model {

  /// <summary>
  /// Represents the event arguments for the social network browser.
  /// </summary>
  public sealed class SocialNetworkBrowserEventArgs : RequestControllerEventArgs<ISocialNetworkController> {

    private BrowserStatus _status;
    private IWebBrowser _webBrowser;

    /// <summary>
    /// Gets the browsing status.
    /// </summary>
    public BrowserStatus Status {
      get { return _status; }
    }

    private void SetStatus(BrowserStatus value) {
      _status = value;
    }

    /// <summary>
    /// Gets the WebBrowser implementation running the browser session
    /// </summary>
    public IWebBrowser WebBrowser {
      get { return _webBrowser; }
    }

    private void SetWebBrowser(IWebBrowser value) {
      _webBrowser = value;
    }

    /// <summary>
    /// Neither status nor browser is checked here, so handlers may receive a null browser.
    /// </summary>
    internal SocialNetworkBrowserEventArgs(ISocialNetworkController controller, BrowserStatus status, IWebBrowser browser)
      : base(controller) {
      SetStatus(status);
      SetWebBrowser(browser);
    }
  }
}
