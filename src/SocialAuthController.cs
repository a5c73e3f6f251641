/*
 * Runs one social-network sign-in at a time and turns its state changes into controller events.
 * Connect resolves the network, records its request as pending and starts it.
 * OnAuthenticationStateChanged shows or hides the browser and ends the sign-in on cancel, failure
 * or success; each of these detaches the handler and clears the pending request. A success then
 * starts a SocialConnectRequest, with the token or with empty values. Its completion raises
 * SocialNetworkConnected, or a not-connected failure when no token was given.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal sealed partial class SocialAuthController : AuthControllerBase, IRequestController, ISocialNetworkController
{
  private EventHandler<SocialNetworkBrowserEventArgs> browserStatusChanged;
  private EventHandler<RequestControllerEventArgs<ISocialNetworkController>> socialNetworkConnected;
  /// <summary>
  /// The sign-in under way, or null. While it is set, Connect refuses to start another.
  /// </summary>
  private NetworkRequest pendingRequest;
  private IWebBrowser webBrowser;
  private SocialNetwork socialNetwork;

  public SocialAuthController(PridavexClient client) : base(client)
  {
  }

  public event EventHandler<SocialNetworkBrowserEventArgs> BrowserStatusChanged
  {
    // Handler changes are serialized on the controller instance.
    add { lock (this) { this.browserStatusChanged += value; } }
    remove { lock (this) { this.browserStatusChanged -= value; } }
  }

  public event EventHandler<RequestControllerEventArgs<ISocialNetworkController>> SocialNetworkConnected
  {
    add { lock (this) { this.socialNetworkConnected += value; } }
    remove { lock (this) { this.socialNetworkConnected -= value; } }
  }

  public SocialNetwork SocialNetwork
  {
    get { return this.socialNetwork; }
  }

  /// <summary>
  /// Starts the network's sign-in in the given browser. Its state changes arrive in
  /// OnAuthenticationStateChanged; only one sign-in runs at a time.
  /// </summary>
  public void Connect(SocialNetwork socialNetwork, IWebBrowser webBrowser)
  {
    if (webBrowser == null)
    {
      throw new ArgumentNullException("webBrowser");
    }
    // A network that does not resolve to a SocialNetworkBase is rejected as out of range.
    SocialNetworkBase network = Session.ResolveSocialNetwork(socialNetwork) as SocialNetworkBase;
    if (network == null)
    {
      throw new ArgumentOutOfRangeException("socialNetwork");
    }
    // A second Connect during a sign-in leaves the running one untouched and only fails this call
    // with RequestAlreadyProcessing.
    if (this.GetPendingRequest() != null)
    {
      this.SetError(new PridavexError(String.Empty, StatusCode.RequestAlreadyProcessing));
      this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
      return;
    }
    // Clears the error of any earlier attempt before the new sign-in starts.
    this.SetError(null);
    this.socialNetwork = socialNetwork;
    this.webBrowser = webBrowser;
    NetworkRequest authenticator = network.CreateRequest();
    authenticator.SetBrowser(webBrowser);
    // The handler is attached and the request recorded as pending before Start. This way, state
    // changes raised during Start already reach the handler and find a pending request to detach.
    authenticator.AddStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
    this.SetPendingRequest(authenticator);
    authenticator.Start();
  }

  private NetworkRequest GetPendingRequest()
  {
    return this.pendingRequest;
  }

  private void SetPendingRequest(NetworkRequest value)
  {
    this.pendingRequest = value;
  }

  private void SetBrowserStatus(BrowserStatus status)
  {
    // Carries the browser given to Connect, so the game knows which browser to show or hide.
    this.RaiseEvent(this.browserStatusChanged, new SocialNetworkBrowserEventArgs(this, status, this.webBrowser));
  }

  /// <summary>
  /// The connection with the network's token was stored. A failure reaches the game as
  /// RequestFailed through the base.
  /// </summary>
  private void OnSessionRequestCompleted(object sender, CollectionEventArgs e)
  {
    // Only a finished, successful connect raises the event.
    if (e.IsFinished() && e.GetState() == RequestState.FinishedWithSuccess)
    {
      this.RaiseEvent(this.socialNetworkConnected);
    }
  }

  /// <summary>
  /// The sign-in succeeded without a token, so the request only cleared the connection on the
  /// server and the network stays unconnected.
  /// </summary>
  private void OnEmptySessionRequestCompleted(object sender, CollectionEventArgs e)
  {
    // Here a server success still ends as a failure for the game, because no token was stored.
    if (e.IsFinished() && e.GetState() == RequestState.FinishedWithSuccess)
    {
      this.SetError(new PridavexError(String.Empty, StatusCode.SocialProviderNotConnected));
      this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
    }
  }

  private void OnAuthenticationStateChanged(object sender, AuthStateEventArgs e)
  {
    switch (e.GetState())
    {
      case AuthenticationState.Authenticating:
        Log.WriteInfo(StringTable.Get(-1558446083));
        // Authenticating shows the browser and Authenticated hides it; in both cases the sign-in
        // stays pending.
        this.SetBrowserStatus(BrowserStatus.ShouldAppear);
        return;

      case AuthenticationState.Authenticated:
        Log.WriteInfo(StringTable.Get(-1558446115));
        this.SetBrowserStatus(BrowserStatus.ShouldDisappear);
        return;

      case AuthenticationState.Cancelled:
        Log.WriteInfo(StringTable.Get(-1558447046) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558474533));
        // A new delegate for the same method and target compares equal, so it removes the handler
        // attached in Connect.
        this.GetPendingRequest().RemoveStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
        this.SetPendingRequest(null);
        this.SetError(new PridavexError(StringTable.Get(-1558446999), StatusCode.SocialProviderConnectCancelled));
        this.SetBrowserStatus(BrowserStatus.ShouldDisappear);
        this.RaiseRequestCancelled(new RequestControllerEventArgs<IRequestController>(this));
        return;

      case AuthenticationState.Failed:
        Log.WriteInfo(StringTable.Get(-1558447019) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558474533));
        Log.WriteInfo(e.GetError());
        this.GetPendingRequest().RemoveStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
        this.SetPendingRequest(null);
        this.SetError(new PridavexError(StringTable.Get(-1558446971), StatusCode.SocialProviderNotConnected));
        this.SetBrowserStatus(BrowserStatus.ShouldDisappear);
        this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
        return;

      case AuthenticationState.Success:
        Log.WriteInfo(StringTable.Get(-1558446951));
        this.GetPendingRequest().RemoveStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
        this.SetPendingRequest(null);
        // A non-empty token is sent to the server to connect the network. Without one, an empty
        // connect request is sent and its completion is reported as not connected.
        if (!string.IsNullOrEmpty(e.GetToken()))
        {
          Log.WriteInfo(StringTable.Get(-1558446904) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558446811) + e);
          SocialConnectRequest request = new SocialConnectRequest(Client.Game, Session.Device, Session.User, e.GetNetwork(), e.GetToken(), e.GetTokenSecret(), e.GetUserIdentifier(), Client.GameConnection);
          request.AddCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnSessionRequestCompleted));
          this.StartRequest(request);
          return;
        }
        Log.WriteInfo(StringTable.Get(-1558446793) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558474533));
        SocialConnectRequest emptyRequest = new SocialConnectRequest(Client.Game, Session.Device, Session.User, e.GetNetwork(), string.Empty, string.Empty, string.Empty, Client.GameConnection);
        emptyRequest.AddCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnEmptySessionRequestCompleted));
        this.StartRequest(emptyRequest);
        return;

      // Initialized and Started need no action.
      case AuthenticationState.Initialized:
      case AuthenticationState.Started:
        return;
    }
    // Any state the switch does not list throws.
    throw new InvalidOperationException(StringTable.Get(-1558446836));
  }
}
