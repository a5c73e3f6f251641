using System;
using System.Collections.Generic;

internal sealed partial class TaskQueueDispatcher : IObservableSource
{
   private void ProcessNext()
   {
      if (!this.running)
      {
         return;
      }
      if (this.tasks.Count > 0)
      {
         ICollectionNode task = this.tasks[0];
         if (!task.IsAsync())
         {
            this.ExecuteTask(task);
            return;
         }
      }
      else if (this.currentTask != null)
      {
         this.currentTask = null;
         Log.WriteDebug(StringTable.Get(-1558475375));
         EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, !this.running));
      }
   }

   private void ExecuteTask(ICollectionNode task)
   {
      try
      {
         Log.WriteDebug(StringTable.Get(-1558475327) + task.Remove() + StringTable.Get(-1558474533));
         this.currentTask = task;
         task.Add(this);
      }
      catch (Exception exception)
      {
         ProgressEventArgs e = new ProgressEventArgs(this, task, exception);
         EventDispatch.Raise<ProgressEventArgs>(this.taskFailedHandler, this, e);
         if (!e.IsHandled())
         {
            Log.WriteDebug(exception);
         }
      }
   }

   private readonly List<ICollectionNode> tasks = new List<ICollectionNode>();
   private bool running;
   private ICollectionNode currentTask;
   private EventHandler<ErrorEventArgs> idleHandler;
   private EventHandler<ProgressEventArgs> taskFailedHandler;
   private EventHandler<ItemEventArgs> busyHandler;

   /// <summary>
   /// A queue without a thread of its own: each task starts on the thread that queued it or that
   /// finished the task before it, one after another. Start begins.
   /// </summary>
   public TaskQueueDispatcher()
   {
   }

   public void Start()
   {
      lock (this.tasks)
      {
         this.running = true;
         this.ProcessNext();
      }
   }

   public ICollectionNode GetActiveRequest()
   {
      return this.currentTask;
   }

   private void OnTaskChanged(object sender, CollectionEventArgs e)
   {
      if (!e.IsFinished())
      {
         return;
      }
      e.GetRequest().Remove(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
      lock (this.tasks)
      {
         this.tasks.Remove(e.GetRequest());
         this.ProcessNext();
      }
   }

   public void Subscribe(EventHandler<ItemEventArgs> handler)
   {
      this.busyHandler += handler;
   }

   public void Unsubscribe(EventHandler<ItemEventArgs> handler)
   {
      this.busyHandler -= handler;
   }

   public void Subscribe(EventHandler<ErrorEventArgs> handler)
   {
      this.idleHandler += handler;
   }

   public void Unsubscribe(EventHandler<ErrorEventArgs> handler)
   {
      this.idleHandler -= handler;
   }

   public void Subscribe(EventHandler<ProgressEventArgs> handler)
   {
      this.taskFailedHandler += handler;
   }

   public void Unsubscribe(EventHandler<ProgressEventArgs> handler)
   {
      this.taskFailedHandler -= handler;
   }

   public void Subscribe(ICollectionNode node)
   {
      this.Subscribe(node, null);
   }

   /// <summary>
   /// Queues a task just before the queued task before; at the end when before is not queued.
   /// </summary>
   public void Subscribe(ICollectionNode node, object before)
   {
      if (node == null)
      {
         throw new ArgumentNullException("node");
      }
      lock (this.tasks)
      {
         if (this.tasks.Contains(node))
         {
            return;
         }
         int index = before is ICollectionNode ? this.tasks.IndexOf((ICollectionNode) before) : -1;
         this.tasks.Insert(index < 0 ? this.tasks.Count : index, node);
         node.Add(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
         EventDispatch.Raise<ItemEventArgs>(this.busyHandler, this, new ItemEventArgs(this, node));
         this.ProcessNext();
      }
   }

   public void Subscribe(IEnumerable<ICollectionNode> nodes)
   {
      foreach (ICollectionNode node in nodes)
      {
         this.Subscribe(node);
      }
   }

   public void Subscribe(object item)
   {
      this.Subscribe((ICollectionNode) item);
   }

   public void Subscribe(Action<IObservableSource> action)
   {
      lock (this.tasks)
      {
         action(this);
      }
   }

   /// <summary>
   /// Cancels every queued task with item (the error they end with).
   /// </summary>
   public void Unsubscribe(object item)
   {
      ICollectionNode[] queued;
      lock (this.tasks)
      {
         queued = this.tasks.ToArray();
      }
      foreach (ICollectionNode task in queued)
      {
         task.Remove(item);
      }
   }

   /// <summary>
   /// Stops starting tasks; with drain, the queued ones still run first.
   /// </summary>
   public void Subscribe(bool drain)
   {
      this.Subscribe(drain, null);
   }

   public void Subscribe(bool drain, object by)
   {
      lock (this.tasks)
      {
         if (!drain || this.tasks.Count == 0)
         {
            this.running = false;
            EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, true));
         }
      }
   }
}
