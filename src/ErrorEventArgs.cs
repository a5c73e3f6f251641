using System;

/// <summary>
/// The queue has gone idle: no task is left.
/// </summary>
internal sealed class ErrorEventArgs : EventArgs
{
	public ErrorEventArgs(IObservableSource source, bool stopped)
	{
	}
}
