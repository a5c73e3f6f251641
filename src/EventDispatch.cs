using System;

/// <summary>
/// Raises an event on the calling thread; a null handler (no subscriber) raises nothing.
/// </summary>
internal static class EventDispatch
{
	public static void Raise<T>(EventHandler<T> handler, object sender, T args)
	{
		if (handler != null)
		{
			handler(sender, args);
		}
	}
}
