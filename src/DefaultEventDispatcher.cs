using System;
using Pridavex.GarneMex.API;

/// <summary>
/// The dispatcher used when the game names none: every callback runs at once on the thread that
/// raises it (a request callback or the client's queue thread). A throwing callback throws to the
/// caller, where PridavexClient reports it through UnexpectedExceptionUnhandled.
/// </summary>
internal sealed class DefaultEventDispatcher : IEventDispatcher
{
	public void Invoke(ActionCallback callback)
	{
		if (callback != null)
		{
			callback();
		}
	}

	public void Invoke<T>(T callback, Action<T> action)
	{
		if (action != null)
		{
			action(callback);
		}
	}

	public void Invoke<T>(EventHandler<T> eventHandler, object sender, T eventArgs) where T : EventArgs
	{
		if (eventHandler != null)
		{
			eventHandler(sender, eventArgs);
		}
	}
}
