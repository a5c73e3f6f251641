/*
 * Base for operations that form a tree of ICollectionNode subtasks and report a lifecycle state.
 * An operation starts in Waiting, and subclasses supply Run. The only state change made here is
 * Cancel, which moves to FinishedWithCancel and raises StateChanged with this operation as the
 * event's node. Children are attached through AddSubtask, or AttachTo from the child's side, which
 * also sets the child's Parent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

//
// INTERNAL - Flow
//
internal abstract class OperationBase : ICollectionNode
{
    private RequestState _state;
    private IList<ICollectionNode> _children;
    private ICollectionNode _parent;
    private object _tag;

    public event EventHandler<CollectionEventArgs> StateChanged;

    public abstract void Run(IObservableSource source);

    public OperationBase()
    {
        _state = RequestState.Waiting;
    }

    public bool IsParallel
    {
        get
        {
            return false;
        }
    }

    public RequestState State
    {
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Raises StateChanged only on an actual change. Interlocked.CompareExchange with null for both
    /// arguments reads the delegate without changing it; handlers added after that read miss this
    /// notification.
    /// </summary>
    private void SetState(RequestState value)
    {
        if(_state != value)
        {
            EventHandler<CollectionEventArgs> handler = Interlocked.CompareExchange(ref StateChanged, null, null);
            _state = value;
            if(handler != null)
            {
                handler(this, new CollectionEventArgs(this));
            }
        }
    }

    public string StateName
    {
        get
        {
            return State.ToString();
        }
    }

    public ICollectionNode Parent
    {
        get
        {
            return _parent;
        }
        set
        {
            _parent = value;
        }
    }

    public string Name
    {
        get
        {
            return GetType().Name;
        }
    }

    public object Tag
    {
        get
        {
            return _tag;
        }
        set
        {
            _tag = value;
        }
    }

    /// <summary>
    /// Null until the first AddSubtask, so callers must check before enumerating.
    /// </summary>
    public IEnumerable<ICollectionNode> Children
    {
        get
        {
            return _children;
        }
    }

    public void AddSubtask(ICollectionNode child)
    {
        if(child == null)
        {
            throw new ArgumentNullException("child");
        }
        if(_children == null)
        {
            _children = new List<ICollectionNode>();
        }
        // A child already in the list is ignored and its Parent is left as it is.
        if(!_children.Contains(child))
        {
            child.Parent = this;
            _children.Add(child);
        }
    }

    public void RemoveSubtask(ICollectionNode child)
    {
        if(child == null)
        {
            throw new ArgumentNullException("child");
        }
        if(_children != null)
        {
            // The removed child's Parent is not reset.
            _children.Remove(child);
        }
    }

    public void AddStateChangedHandler(EventHandler<CollectionEventArgs> handler)
    {
        StateChanged += handler;
    }

    public void RemoveStateChangedHandler(EventHandler<CollectionEventArgs> handler)
    {
        StateChanged -= handler;
    }

    /// <summary>
    /// Attaches this operation under node.
    /// </summary>
    public void AttachTo(ICollectionNode node)
    {
        node.AddSubtask(this);
    }

    /// <summary>
    /// The operation as the logs name it.
    /// </summary>
    public string GetLogName()
    {
        return Name;
    }

    public void SetTag(object item)
    {
        Tag = item;
    }

    /// <summary>
    /// Any state other than Waiting, including FinishedWithCancel, counts as started.
    /// </summary>
    public bool IsStarted()
    {
        return State != RequestState.Waiting;
    }

    /// <summary>
    /// Moves to FinishedWithCancel; error is not used.
    /// </summary>
    public void Cancel(object error)
    {
        SetState(RequestState.FinishedWithCancel);
    }
}
