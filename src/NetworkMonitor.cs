using System;
using System.Net.NetworkInformation;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Network availability of this machine through System.Net.NetworkInformation. Subscribers hear
/// of every change of availability; the first subscriber attaches the monitor to the system's
/// notification and the last one to leave detaches it.
/// </summary>
internal sealed class NetworkMonitor : INetworkMonitor
{
	private readonly object gate = new object();
	private EventHandler<NetworkStatusEventArgs> statusChanged;

	public bool IsOnline()
	{
		try
		{
			return NetworkInterface.GetIsNetworkAvailable();
		}
		catch (NetworkInformationException exception)
		{
			Log.WriteInfo(exception);
			return false;
		}
	}

	public void Subscribe(EventHandler<NetworkStatusEventArgs> handler)
	{
		lock (this.gate)
		{
			bool attach = this.statusChanged == null;
			this.statusChanged += handler;
			if (attach && this.statusChanged != null)
			{
				try
				{
					NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
				}
				catch (PlatformNotSupportedException exception)
				{
					// Without system notifications IsOnline still answers; no change is reported.
					Log.WriteInfo(exception);
				}
			}
		}
	}

	public void Unsubscribe(EventHandler<NetworkStatusEventArgs> handler)
	{
		lock (this.gate)
		{
			if (this.statusChanged == null)
			{
				return;
			}
			this.statusChanged -= handler;
			if (this.statusChanged == null)
			{
				try
				{
					NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
				}
				catch (PlatformNotSupportedException exception)
				{
					Log.WriteInfo(exception);
				}
			}
		}
	}

	private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
	{
		EventHandler<NetworkStatusEventArgs> handler;
		lock (this.gate)
		{
			handler = this.statusChanged;
		}
		if (handler != null)
		{
			handler(this, new NetworkStatusEventArgs(this));
		}
	}
}
