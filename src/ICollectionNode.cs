using System;

/// <summary>
/// Tree of collection nodes with change events: AddSubtask(node) attaches a child, RemoveSubtask(node)
/// detaches it again, and AttachTo(node) puts this node under another.
/// </summary>
internal interface ICollectionNode {
	void AddStateChangedHandler(EventHandler<CollectionEventArgs> handler);
	void RemoveStateChangedHandler(EventHandler<CollectionEventArgs> handler);
	void AttachTo(ICollectionNode node);
	string GetLogName();
	void SetTag(object item);
	void AddSubtask(ICollectionNode node);
	void RemoveSubtask(ICollectionNode target);
	void Run(IObservableSource source);
	void Cancel(object item);
	/// <summary>
	/// True once the node has started: it then finishes through its state change, not on return
	/// from Run.
	/// </summary>
	bool IsStarted();
	ICollectionNode Parent { get; set; }
}
