using System;

/// <summary>
/// Tree of collection nodes with change events; MoveTo reattaches this node under another.
/// </summary>
internal interface ICollectionNode {
	void Add(EventHandler<CollectionEventArgs> handler);
	void Remove(EventHandler<CollectionEventArgs> handler);
	void Add(ICollectionNode node);
	string Remove();
	void Add(object item);
	void Remove(ICollectionNode node);
	void MoveTo(ICollectionNode target);
	void Add(IObservableSource source);
	void Remove(object item);
}
