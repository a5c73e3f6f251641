/*
 * Reacts to each state change of the social-network browser during authentication. Authenticating
 * and Authenticated only set whether the browser should appear or disappear. Cancelled, Failed and
 * Success first pass this handler to bdg().aey and call zs with null before doing their own work.
 * Cancelled and Failed then record an error and raise an event. Success starts an r request whose
 * progress handler depends on whether a user id came back. Initialized and Started are ignored,
 * and any other gd value throws.
 */
#define TRACE
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Field;
using Pridavex.GarneMex.API.Model;

internal sealed partial class AuthenticationFlowController : d, IRequestController, ISocialNetworkController
{
    private void OnBrowserStateChanged(object sender, dx e)
    {
        switch (e.bcz())
        {
        case gd.Authenticating:
            TraceLog.WriteMessage("Authentication started.");
            this.zs(SocialNetworkBrowserStatus.ShouldAppear);
            break;
        case gd.Authenticated:
            TraceLog.WriteMessage("Authentication done.");
            this.zs(SocialNetworkBrowserStatus.ShouldDisappear);
            break;
        case gd.Cancelled:
            TraceLog.WriteMessage("Authentication for provider " + Session.awa(e.yf()).Name + " cancelled.");
            this.bdg().aey(new EventHandler<dx>(OnBrowserStateChanged));
            this.zs((ge)null);
            // Cancelled records SocialProviderConnectCancelled, asks the browser to disappear,
            // then raises its event. Failed records SocialProviderNotConnected, asks the same,
            // and raises a different event.
            this.jr(new PridavexError("Authentication cancelled.", StatusCode.SocialProviderConnectCancelled));
            this.zs(SocialNetworkBrowserStatus.ShouldDisappear);
            this.__nbdcc92c951cb29313b47de01(new RequestControllerEventArgs<IRequestController>(this));
            break;
        case gd.Failed:
            TraceLog.WriteMessage("Authentication for provider " + Session.awa(e.yf()).Name + " failed.");
            // The failure detail from e.yi() is logged on its own line, after the provider name.
            TraceLog.WriteMessage(e.yi());
            this.bdg().aey(new EventHandler<dx>(OnBrowserStateChanged));
            this.zs((ge)null);
            this.jr(new PridavexError("Authentication failed.", StatusCode.SocialProviderNotConnected));
            this.zs(SocialNetworkBrowserStatus.ShouldDisappear);
            this.__nd1dbfdae8ec915b09d890eee(new RequestControllerEventArgs<IRequestController>(this));
            break;
        case gd.Success:
            TraceLog.WriteMessage("Authentication success.");
            this.bdg().aey(new EventHandler<dx>(OnBrowserStateChanged));
            this.zs((ge)null);
            // A non-empty id from e.bcy() sends it along with e.yg() and e.yh() and routes
            // progress to zs. An empty or null id sends three empty strings and routes progress to
            // zt instead.
            if (!string.IsNullOrEmpty(e.bcy()))
            {
                TraceLog.WriteMessage("Fetching user detail for user " + Session.awa(e.yf()).Name + " completed with result " + e.ToString());
                r request = new r(Client.Game, Session.Device, Session.User, e.yf(), e.bcy(), e.yg(), e.yh(), Client.bit());
                request.mq(new EventHandler<ProgressEventArgs>(zs));
                js(request);
            }
            else
            {
                TraceLog.WriteMessage("Connection for provider " + Session.awa(e.yf()).Name + " completed with no userid.");
                r requestWithoutUser = new r(Client.Game, Session.Device, Session.User, e.yf(), string.Empty, string.Empty, string.Empty, Client.bit());
                requestWithoutUser.mq(new EventHandler<ProgressEventArgs>(zt));
                js(requestWithoutUser);
            }
            break;
        default:
            // Case order does not matter in C#, so Initialized and Started still reach their own
            // break even though they come after default.
            throw new InvalidOperationException("URL event on unexpected URL");
        case gd.Initialized:
        case gd.Started:
            break;
        }
    }
}
