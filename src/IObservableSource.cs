using System;
using System.Collections.Generic;

/// <summary>
/// Subscribe is overloaded for item, error and progress events, plus nodes, sources and plain
/// items.
/// </summary>
internal interface IObservableSource {
	void Subscribe(EventHandler<ItemEventArgs> handler);
	void Unsubscribe(EventHandler<ItemEventArgs> handler);
	void Subscribe(EventHandler<ErrorEventArgs> handler);
	void Unsubscribe(EventHandler<ErrorEventArgs> handler);
	void Subscribe(EventHandler<ProgressEventArgs> handler);
	void Unsubscribe(EventHandler<ProgressEventArgs> handler);
	/// <summary>
	/// Only the three handler kinds have matching Unsubscribe overloads; one more Unsubscribe takes
	/// a plain object item.
	/// </summary>
	void Subscribe(ICollectionNode node);
	void Subscribe(Action<IObservableSource> action);
	void Subscribe(IEnumerable<ICollectionNode> nodes);
	void Subscribe(object item);
	void Subscribe(ICollectionNode node, object item);
	void Unsubscribe(object item);
	void Subscribe(bool flag);
	void Subscribe(bool flag, object item);
	void Start();
	ICollectionNode GetActiveRequest();
}
