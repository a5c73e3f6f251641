using System;
using System.Collections.Generic;
using System.Threading;

internal sealed partial class TaskQueueProcessor : IObservableSource
{
   private void ProcessQueue()
   {
      bool flag = false;
      while (true)
      {
         if (flag && (this.idleHandler != null) && (this.pendingCount == 0))
         {
            flag = false;
            EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, false));
         }
         if (!this.signal.WaitOne() || (this.stopping && (this.owner == null)) || (this.stopping && (this.pendingCount == 0)))
         {
            break;
         }

         ICollectionNode command = this.PeekTask();
         if (command == null)
         {
            Log.WriteDebug(StringTable.Get(-1558475399));
            continue;
         }

         if (command.IsAsync())
         {
            if (command != this.currentTask)
            {
               this.ExecuteTask(command);
               flag = true;
            }
            continue;
         }

         while (command != null)
         {
            this.ExecuteTask(command);
            flag = true;
            if (command.IsAsync())
            {
               break;
            }
            this.RemoveTask(command);
            command = this.PeekTask();
         }
         if (command == null)
         {
            this.currentTask = null;
         }
      }

      if ((this.idleHandler != null) && this.stopping)
      {
         EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, true));
      }
      Log.WriteInfo(StringTable.Get(-1558475347));
   }

   private void ExecuteTask(ICollectionNode task)
   {
      try
      {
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

   private readonly string name;
   private readonly object queueLock = new object();
   private readonly List<ICollectionNode> tasks = new List<ICollectionNode>();
   private readonly AutoResetEvent signal = new AutoResetEvent(false);
   private Thread worker;
   private volatile bool stopping;
   private object owner;
   private int pendingCount;
   private ICollectionNode currentTask;
   private EventHandler<ErrorEventArgs> idleHandler;
   private EventHandler<ProgressEventArgs> taskFailedHandler;
   private EventHandler<ItemEventArgs> busyHandler;

   /// <summary>
   /// A queue that runs its tasks one after another on its own thread, named name. Start begins.
   /// </summary>
   public TaskQueueProcessor(string name)
   {
      this.name = name;
   }

   public void Start()
   {
      lock (this.queueLock)
      {
         if (this.worker != null)
         {
            return;
         }
         this.stopping = false;
         this.worker = new Thread(new ThreadStart(this.ProcessQueue));
         this.worker.Name = this.name;
         this.worker.IsBackground = true;
         this.worker.Start();
      }
   }

   public ICollectionNode GetActiveRequest()
   {
      return this.currentTask;
   }

   private ICollectionNode PeekTask()
   {
      lock (this.queueLock)
      {
         return this.tasks.Count > 0 ? this.tasks[0] : null;
      }
   }

   private void RemoveTask(ICollectionNode task)
   {
      lock (this.queueLock)
      {
         if (!this.tasks.Remove(task))
         {
            return;
         }
         this.pendingCount = this.tasks.Count;
      }
      task.Remove(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
   }

   /// <summary>
   /// A task that finished leaves the queue, and the next one may run.
   /// </summary>
   private void OnTaskChanged(object sender, CollectionEventArgs e)
   {
      if (e.IsFinished())
      {
         this.RemoveTask(e.GetRequest());
         this.signal.Set();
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

   /// <summary>
   /// Queues a task at the end.
   /// </summary>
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
      lock (this.queueLock)
      {
         if (this.tasks.Contains(node))
         {
            return;
         }
         int index = before is ICollectionNode ? this.tasks.IndexOf((ICollectionNode) before) : -1;
         this.tasks.Insert(index < 0 ? this.tasks.Count : index, node);
         this.pendingCount = this.tasks.Count;
      }
      node.Add(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
      EventDispatch.Raise<ItemEventArgs>(this.busyHandler, this, new ItemEventArgs(this, node));
      this.signal.Set();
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

   /// <summary>
   /// Runs action with the queue held: no task is added, removed or started meanwhile.
   /// </summary>
   public void Subscribe(Action<IObservableSource> action)
   {
      lock (this.queueLock)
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
      lock (this.queueLock)
      {
         queued = this.tasks.ToArray();
      }
      foreach (ICollectionNode task in queued)
      {
         task.Remove(item);
      }
   }

   /// <summary>
   /// Stops the queue: with drain, after the queued tasks have run; without, at once.
   /// </summary>
   public void Subscribe(bool drain)
   {
      this.Subscribe(drain, this);
   }

   public void Subscribe(bool drain, object by)
   {
      this.owner = drain ? by : null;
      this.stopping = true;
      this.signal.Set();
   }
}
