using System;

/// <summary>
/// The queue has work: a task was added.
/// </summary>
internal sealed class ItemEventArgs : EventArgs
{
	private readonly IObservableSource source;
	private readonly ICollectionNode task;

	public ItemEventArgs(IObservableSource source, ICollectionNode task)
	{
		this.source = source;
		this.task = task;
	}

	public IObservableSource GetSource()
	{
		return source;
	}

	public ICollectionNode GetRequest()
	{
		return task;
	}
}
