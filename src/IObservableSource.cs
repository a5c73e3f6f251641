using System;
using System.Collections.Generic;

/// <summary>
/// A task queue: busy, idle and task-failed handlers, plus Enqueue, CancelAll and Stop for queued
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
	/// The Enqueue overloads queue a node (at the end, or before another queued task); CancelAll
	/// cancels every queued task with the given error.
	/// </summary>
	void Enqueue(ICollectionNode node);
	void RunLocked(Action<IObservableSource> action);
	void Enqueue(IEnumerable<ICollectionNode> nodes);
	void Enqueue(object item);
	void Enqueue(ICollectionNode node, object item);
	void CancelAll(object item);
	void Stop(bool drain);
	void Stop(bool drain, object by);
	void Start();
	ICollectionNode GetActiveRequest();
}
