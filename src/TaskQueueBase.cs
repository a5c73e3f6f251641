using System;
using System.Collections.Generic;

/// <summary>
/// What the two task queues (TaskQueueDispatcher, TaskQueueProcessor) have in common: the queued
/// tasks, the running one, the three event handlers and the operations that only touch those. The
/// list of tasks is also the lock that guards it. A queue supplies how it starts, queues and stops.
/// </summary>
internal abstract class TaskQueueBase : IObservableSource
{
   protected readonly List<ICollectionNode> tasks = new List<ICollectionNode>();
   protected ICollectionNode currentTask;
   protected EventHandler<ErrorEventArgs> idleHandler;
   protected EventHandler<ProgressEventArgs> taskFailedHandler;
   protected EventHandler<ItemEventArgs> busyHandler;

   public abstract void Start();

   public abstract void Enqueue(ICollectionNode node, object before);

   public abstract void Stop(bool drain);

   public abstract void Stop(bool drain, object by);

   /// <summary>
   /// Puts node just before the queued task before, at the end when before is not queued; false
   /// when node is queued already. The caller holds the queue.
   /// </summary>
   protected bool Insert(ICollectionNode node, object before)
   {
      if (node == null)
      {
         throw new ArgumentNullException("node");
      }
      if (this.tasks.Contains(node))
      {
         return false;
      }
      int index = before is ICollectionNode ? this.tasks.IndexOf((ICollectionNode) before) : -1;
      this.tasks.Insert(index < 0 ? this.tasks.Count : index, node);
      return true;
   }

   public ICollectionNode GetActiveRequest()
   {
      return this.currentTask;
   }

   public void AddBusyHandler(EventHandler<ItemEventArgs> handler)
   {
      this.busyHandler += handler;
   }

   public void RemoveBusyHandler(EventHandler<ItemEventArgs> handler)
   {
      this.busyHandler -= handler;
   }

   public void AddIdleHandler(EventHandler<ErrorEventArgs> handler)
   {
      this.idleHandler += handler;
   }

   public void RemoveIdleHandler(EventHandler<ErrorEventArgs> handler)
   {
      this.idleHandler -= handler;
   }

   public void AddTaskFailedHandler(EventHandler<ProgressEventArgs> handler)
   {
      this.taskFailedHandler += handler;
   }

   public void RemoveTaskFailedHandler(EventHandler<ProgressEventArgs> handler)
   {
      this.taskFailedHandler -= handler;
   }

   /// <summary>
   /// Queues a task at the end.
   /// </summary>
   public void Enqueue(ICollectionNode node)
   {
      this.Enqueue(node, null);
   }

   public void Enqueue(IEnumerable<ICollectionNode> nodes)
   {
      foreach (ICollectionNode node in nodes)
      {
         this.Enqueue(node);
      }
   }

   public void Enqueue(object item)
   {
      this.Enqueue((ICollectionNode) item);
   }

   /// <summary>
   /// Runs action with the queue held: no task is added, removed or started meanwhile.
   /// </summary>
   public void RunLocked(Action<IObservableSource> action)
   {
      lock (this.tasks)
      {
         action(this);
      }
   }

   /// <summary>
   /// Cancels every queued task with item (the error they end with). A subtask whose parent is
   /// queued too is left to the parent, which cancels its subtasks with the same item.
   /// </summary>
   public void CancelAll(object item)
   {
      ICollectionNode[] queued;
      lock (this.tasks)
      {
         queued = this.tasks.ToArray();
      }
      foreach (ICollectionNode task in queued)
      {
         if (Array.IndexOf(queued, task.Parent) < 0)
         {
            task.Cancel(item);
         }
      }
   }
}
