using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

internal sealed partial class SocialAuthController : AuthControllerBase, IRequestController, ISocialNetworkController
{
  private void OnAuthenticationStateChanged(object sender, AuthStateEventArgs e)
  {
    switch (e.GetState())
    {
      case AuthenticationState.Authenticating:
        Log.Info(StringTable.Get(-1558446083));
        this.SetBrowserStatus(BrowserStatus.ShouldAppear);
        return;

      case AuthenticationState.Authenticated:
        Log.Info(StringTable.Get(-1558446115));
        this.SetBrowserStatus(BrowserStatus.ShouldDisappear);
        return;

      case AuthenticationState.Cancelled:
        Log.Info(StringTable.Get(-1558447046) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558474533));
        this.GetAuthenticator().RemoveStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
        this.SetPendingRequest(null);
        this.SetError(new PridavexError(StringTable.Get(-1558446999), StatusCode.SocialProviderConnectCancelled));
        this.SetBrowserStatus(BrowserStatus.ShouldDisappear);
        this.RaiseRequestCancelled(new RequestControllerEventArgs<IRequestController>(this));
        return;

      case AuthenticationState.Failed:
        Log.Info(StringTable.Get(-1558447019) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558474533));
        Log.Info(e.GetError());
        this.GetAuthenticator().RemoveStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
        this.SetPendingRequest(null);
        this.SetError(new PridavexError(StringTable.Get(-1558446971), StatusCode.SocialProviderNotConnected));
        this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
        return;

      case AuthenticationState.Success:
        Log.Info(StringTable.Get(-1558446951));
        this.GetAuthenticator().RemoveStateChangedHandler(new EventHandler<AuthStateEventArgs>(this.OnAuthenticationStateChanged));
        this.SetPendingRequest(null);
        if (!string.IsNullOrEmpty(e.GetToken()))
        {
          Log.Info(StringTable.Get(-1558446904) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558446811) + e);
          SocialSessionRequest session = new SocialSessionRequest(Client.Game, Session.Device, Session.User, e.GetNetwork(), e.GetToken(), e.GetTokenSecret(), e.GetUserIdentifier(), Client.GetSessionProvider());
          session.AddCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnSessionRequestCompleted));
          this.StartRequest(session);
          return;
        }
        Log.Info(StringTable.Get(-1558446793) + Session.ResolveSocialNetwork(e.GetNetwork()).Name + StringTable.Get(-1558474533));
        SocialSessionRequest ws2 = new SocialSessionRequest(Client.Game, Session.Device, Session.User, e.GetNetwork(), string.Empty, string.Empty, string.Empty, Client.GetSessionProvider());
        ws2.AddCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnEmptySessionRequestCompleted));
        this.StartRequest(ws2);
        return;

      case AuthenticationState.Initialized:
      case AuthenticationState.Started:
        return;
    }
    throw new InvalidOperationException(StringTable.Get(-1558446836));
  }
}
