using System;

/// <summary>
/// The queue has gone idle: no task is left. IsStopped tells whether it also stopped.
/// </summary>
internal sealed class ErrorEventArgs : EventArgs
{
	private readonly IObservableSource source;
	private readonly bool stopped;

	public ErrorEventArgs(IObservableSource source, bool stopped)
	{
		this.source = source;
		this.stopped = stopped;
	}

	public IObservableSource GetSource()
	{
		return source;
	}

	public bool IsStopped()
	{
		return stopped;
	}
}
