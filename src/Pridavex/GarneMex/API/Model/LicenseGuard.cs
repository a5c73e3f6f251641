using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Class used for license acceptance.
    /// </summary>
    public sealed class LicenseGuard : ILicenseGuard
    {
        readonly PridavexClient _client;

        /// <summary>
        /// The client is kept and every property asks it again each time, so the acceptance state
        /// is never cached in this object.
        /// </summary>
        internal LicenseGuard(PridavexClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            _client = client;
        }

        /// <summary>
        /// Gets a boolean indicating whether the guard has been accepted or not.
        /// </summary>
        public bool IsLicenseAccepted
        {
            get { return _client.Session.IsLicenseAccepted; }
        }

        /// <summary>
        /// Returns the End User Licens Agreement (EULA).
        /// </summary>
        public string EULA
        {
            // There is never any EULA text here, so callers have to use URL.
            get { return null; }
        }

        /// <summary>
        /// Returns the URL to the web page containing the EULA.
        /// </summary>
        public string URL
        {
            // With a game id the URL names the game's own EULA. Without one it falls back to the
            // shared EULA file.
            get { return _client.Game.HasId() ? String.Format("http://docs.example/documents/apps/{0}/EULA.txt", _client.Game.ID) : "http://docs.example/documents/apps/EULA.txt"; }
        }

        /// <summary>
        /// This method must be called by the client when its End User agrees with the license.
        /// </summary>
        public void Accept()
        {
            _client.RaiseLicenseAccepted();
        }

        /// <summary>
        /// This method must be called by the client when its End User rejects the license.
        /// </summary>
        public void Reject()
        {
            _client.RaiseLicenseRejected();
        }
    }
}
