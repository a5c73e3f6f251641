/*
 * Reports connectivity: IsOnline for a direct check, and Subscribe and Unsubscribe for status
 * events.
 */
using System;
using System.Net.NetworkInformation;

internal interface INetworkMonitor
{
	void Subscribe(EventHandler<Pridavex.GarneMex.API.Model.NetworkStatusEventArgs> handler);
	void Unsubscribe(EventHandler<Pridavex.GarneMex.API.Model.NetworkStatusEventArgs> handler);
	bool IsOnline();
}
