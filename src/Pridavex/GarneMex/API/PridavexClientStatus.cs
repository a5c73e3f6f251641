/*
 * Exposes a client's current state for reading: session status, expiry, authentication and licence
 * flags, social network links, processing flag, platform and version, each read through the held
 * client and its Session on every access. Network availability and change notices come from a
 * monitor created in the constructor. After StartNetworkMonitoring subscribes, each monitor
 * notification goes to OnNetworkStatusChanged, which asks the client to raise NetworkStatusChanged
 * with this status object as sender.
 */
using System;
using System.Windows;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
    public sealed class PridavexClientStatus
    {
        // Member Variables
        public event EventHandler<NetworkStatusEventArgs> NetworkStatusChanged;
        /// <summary>
        /// Created once in the constructor and shared by IsNetworkAvailable and the subscribe and
        /// unsubscribe methods.
        /// </summary>
        private readonly INetworkMonitor _networkMonitor;
        private PridavexClient _client;

        // Constructor
        internal PridavexClientStatus(PridavexClient client) {
            // A null client is rejected before the monitor is created, because every property
            // below reads through the client.
            if(client == null) {
                throw new ArgumentNullException(StringTable.Get(-1558467687));
            }
            this.SetClient(client);
            this._networkMonitor = NetworkMonitorFactory.Create();
        }

        internal PridavexClient GetClient()
        {
            return this._client;
        }

        private void SetClient(PridavexClient client)
        {
            this._client = client;
        }

        // Public Properties
        public SessionStatus Status => this.GetClient().Session.Status;

        public bool IsSessionExpired => this.GetClient().Session.IsExpired;

        public bool IsSessionAuthenticated => this.GetClient().Session.IsAuthenticated;

        public bool IsLicenseAccepted => this.GetClient().Session.IsLicenseAccepted;
        
        public bool IsNetworkAvailable => this._networkMonitor.IsOnline();

        public bool IsConnectedToFacebook
        {
            get {
                SocialNetworkConnection socialProvider = this.GetClient().Session.FindSocialNetworkInfo(SocialNetwork.Facebook);
                return socialProvider != null && socialProvider.IsConnected();
            }
        }

        public bool IsConnectedToMySpace
        {
            get {
                SocialNetworkConnection socialProvider = this.GetClient().Session.FindSocialNetworkInfo(SocialNetwork.MySpace);
                return socialProvider != null && socialProvider.IsConnected();
            }
        }

        public bool IsConnectedToTwitter
        {
            get {
                SocialNetworkConnection socialProvider = this.GetClient().Session.FindSocialNetworkInfo(SocialNetwork.Twitter);
                return socialProvider != null && socialProvider.IsConnected();
            }
        }

        /// <summary>
        /// A missing connection counts as not linked, and a connection also needs IsConnected to count.
        /// The three network-specific properties apply the same rule.
        /// </summary>
        public bool IsConnected(SocialNetwork socialNetwork)
        {
            SocialNetworkConnection socialProvider = this.GetClient().Session.FindSocialNetworkInfo(socialNetwork);
            return socialProvider != null && socialProvider.IsConnected();
        }

        public bool IsProcessing => this.GetClient().IsProcessing;

        public string Platform => this.GetClient().Platform;

        public Version Version => this.GetClient().Version;

        /// <summary>
        /// Width and height are both fixed at 144, a square, and neither reads from the client or
        /// its session.
        /// </summary>
        public int ExpectedProfileImageWidth { get { return 144; } }

        public int ExpectedProfileImageHeight { get { return 144; } }

        internal void UnsubscribeNetworkStatus()
        {
            // This removes the handler. Delegates built from the same method and
            // target compare equal, so this drops an earlier registration.
            this._networkMonitor.Unsubscribe(new EventHandler<NetworkStatusEventArgs>(this.OnNetworkStatusChanged));
        }

        internal void StartNetworkMonitoring() {
            // Removing the handler first means repeated calls leave only one registration, so each
            // network change raises NetworkStatusChanged once rather than once per call.
            this.UnsubscribeNetworkStatus();
            this._networkMonitor.Subscribe(new EventHandler<NetworkStatusEventArgs>(this.OnNetworkStatusChanged));
        }

        private void OnNetworkStatusChanged(object sender, NetworkStatusEventArgs args)
        {
            // The event is raised through the client rather than invoked here, with this object as
            // sender; the event field is handed over as it stands, even when nothing has
            // subscribed.
            this.GetClient().InvokeEventHandler<NetworkStatusEventArgs>(this.NetworkStatusChanged, this, args);
        }
    }
}
