using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Provides data information for a clien with a license that has not been yet accepted.
    /// </summary>
    /// <seealso cref="PridavexClient.LicenseGuardPresenter"/>
    public sealed class LicenseGuardEventArgs : EventArgs
    {
        #region Initializers

        /// <summary>
        /// Only the session is kept, so IsLicenseAccepted shows the current state when it is read,
        /// not the state when the event was created.
        /// </summary>
        internal LicenseGuardEventArgs(Session session, ILicenseGuard guard)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (guard == null)
            {
                throw new ArgumentNullException("guard");
            }

            _session = session;
            Guard = guard;
        }

        #endregion

        #region Properties

        readonly Session _session;

        /// <summary>
        /// Gets a boolean indicating whether the license of the client contained in the client has been already accepted.
        /// </summary>
        public bool IsLicenseAccepted
        {
            get { return _session.IsLicenseAccepted; }
        }

        /// <summary>
        /// Gets the license guard associated with the current client.
        /// </summary>
        public ILicenseGuard Guard { get; private set; }

        #endregion
    }
}
