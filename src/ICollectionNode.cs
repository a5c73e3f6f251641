using System;

/// <summary>
/// Tree of collection nodes with change events: Remove(node) attaches a child, MoveTo(node)
/// detaches it again, and Add(node) puts this node under another.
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
	/// <summary>
	/// True once the node has started: it then finishes through its state change, not on return
	/// from Add.
	/// </summary>
	bool IsAsync();
	ICollectionNode Parent { get; set; }
}
