/// <summary>
/// Makes the network monitor of a client status.
/// </summary>
internal static class NetworkMonitorFactory
{
	internal static INetworkMonitor Create()
	{
		return new NetworkMonitor();
	}
}
