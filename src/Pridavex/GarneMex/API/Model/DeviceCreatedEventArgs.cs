using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Represents a <see cref="EventArgs"/> which is used to signal a <see cref="Device"/> has been created.
    /// </summary>
	public sealed class DeviceCreatedEventArgs : EventArgs
	{
        private PridavexClient client;
        private Device device;

        /// <summary>
        /// Both the client and the device are required, so GetDevice and Client never return null.
        /// </summary>
        internal DeviceCreatedEventArgs(PridavexClient client, Device device)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            this.SetClient(client);
            this.SetDevice(device);
        }

        /// <summary>
        /// Gets the client that created the device.
        /// </summary>
        /// <value>
        /// The client that created the device.
        /// </value>
        public PridavexClient Client { get { return this.client; } }

        private void SetClient(PridavexClient client) { this.client = client; }
        
        internal Device GetDevice() { return this.device; }
        
        private void SetDevice(Device device) { this.device = device; }
    }
}
