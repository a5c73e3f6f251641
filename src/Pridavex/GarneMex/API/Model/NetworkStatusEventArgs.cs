using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Provides data information about the network status.
    /// </summary>
    public sealed class NetworkStatusEventArgs : EventArgs
    {
        #region Initializers

        internal NetworkStatusEventArgs(INetworkMonitor networkStatus)
        {
            if (networkStatus == null)
            {
                throw new ArgumentNullException("networkStatus");
            }

            _networkStatus = networkStatus;
        }

        #endregion

        #region Properties

        readonly INetworkMonitor _networkStatus;

        /// <summary>
        /// Gets a boolean indicating whether the network has changed from unavailable to available.
        /// </summary>
        public bool IsAvailable
        {
            // This reads the monitor each time it is accessed, so it shows the current state, not
            // the state when the event was raised.
            get { return _networkStatus.IsOnline(); }
        }

        #endregion
    }
}
