using System;
using System.Collections.Generic;

/// <summary>
/// Subscribe is overloaded for item, error and progress events, plus nodes, sources and plain
/// items.
/// </summary>
internal interface IObservableSource {
	void AddBusyHandler(EventHandler<ItemEventArgs> handler);
	void RemoveBusyHandler(EventHandler<ItemEventArgs> handler);
	void AddIdleHandler(EventHandler<ErrorEventArgs> handler);
	void RemoveIdleHandler(EventHandler<ErrorEventArgs> handler);
	void AddTaskFailedHandler(EventHandler<ProgressEventArgs> handler);
	void RemoveTaskFailedHandler(EventHandler<ProgressEventArgs> handler);
	/// <summary>
	/// Only the three handler kinds have matching Unsubscribe overloads; one more Unsubscribe takes
	/// a plain object item.
	/// </summary>
	void Enqueue(ICollectionNode node);
	void RunLocked(Action<IObservableSource> action);
	void Enqueue(IEnumerable<ICollectionNode> nodes);
	void Enqueue(object item);
	void Enqueue(ICollectionNode node, object item);
	void CancelAll(object item);
	void Stop(bool flag);
	void Stop(bool flag, object item);
	void Start();
	ICollectionNode GetActiveRequest();
}
