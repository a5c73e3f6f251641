/*
 * Runs queued tasks one after another on its own background thread. Enqueue, a task's finished
 * handler and Stop set an auto-reset signal. The worker wakes on it, runs the head of the queue,
 * and removes tasks that are done before running. A task still started after Run stays at the head
 * until its finished handler removes it and signals again. pendingCount mirrors the queue size for
 * the worker's checks. The idle event fires after work when nothing is pending, and once more on
 * stopping.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal sealed partial class TaskQueueProcessor : IObservableSource
{
   private void ProcessQueue()
   {
      bool ranTask = false;
      while (true)
      {
         // Checked before each wait: a task has run and nothing is pending, so the queue has just
         // gone idle.
         if (ranTask && (this.idleHandler != null) && (this.pendingCount == 0))
         {
            ranTask = false;
            EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, false));
         }
         // WaitOne blocks until any Set. A stop without drain has no owner and exits at the next
         // wake. A draining stop exits only once pendingCount reaches 0.
         if (!this.signal.WaitOne() || (this.stopping && (this.owner == null)) || (this.stopping && (this.pendingCount == 0)))
         {
            break;
         }

         // Several Sets before one wait collapse into a single wake, so the head is read fresh
         // each time. An empty queue just loops back to wait.
         ICollectionNode command = this.PeekTask();
         if (command == null)
         {
            Log.WriteDebug(StringTable.Get(-1558475399));
            continue;
         }

         if (command.IsStarted())
         {
            // A started head is run again only when it is not the task this thread last ran. The
            // current task is left to finish and signal.
            if (command != this.currentTask)
            {
               this.ExecuteTask(command);
               ranTask = true;
            }
            continue;
         }

         // Tasks that end inside Run are removed and the next one runs at once. The first task
         // still started after Run stops the loop and stays at the head.
         while (command != null)
         {
            this.ExecuteTask(command);
            ranTask = true;
            if (command.IsStarted())
            {
               break;
            }
            this.RemoveTask(command);
            command = this.PeekTask();
         }
         // The queue drained, so no task is current.
         if (command == null)
         {
            this.currentTask = null;
         }
      }

      // Reached only after the loop breaks, so the idle event with true marks the worker ending.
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
         task.Run(this);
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
   private readonly AutoResetEvent signal = new AutoResetEvent(false);
   private Thread worker;
   /// <summary>
   /// Volatile because other threads set it and the worker reads it.
   /// </summary>
   private volatile bool stopping;
   /// <summary>
   /// The caller of a draining stop; null means stop at once.
   /// </summary>
   private object owner;
   /// <summary>
   /// Written under the tasks lock and read without it by the worker.
   /// </summary>
   private int pendingCount;

   /// <summary>
   /// A queue that runs its tasks one after another on its own thread, named name. Start begins.
   /// </summary>
   public TaskQueueProcessor(string name)
   {
      this.name = name;
   }

   public override void Start()
   {
      lock (this.tasks)
      {
         // While a worker thread is set, Start does nothing.
         if (this.worker != null)
         {
            return;
         }
         this.stopping = false;
         this.worker = new Thread(new ThreadStart(this.ProcessQueue));
         this.worker.Name = this.name;
         // As a background thread, the worker does not keep the process alive.
         this.worker.IsBackground = true;
         this.worker.Start();
      }
   }

   private ICollectionNode PeekTask()
   {
      lock (this.tasks)
      {
         return this.tasks.Count > 0 ? this.tasks[0] : null;
      }
   }

   private void RemoveTask(ICollectionNode task)
   {
      lock (this.tasks)
      {
         // A task that is no longer queued is ignored, so a second removal does nothing.
         if (!this.tasks.Remove(task))
         {
            return;
         }
         this.pendingCount = this.tasks.Count;
      }
      // Detached outside the lock so that handler changes never wait on the queue.
      task.RemoveStateChangedHandler(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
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

   /// <summary>
   /// Queues a task just before the queued task before; at the end when before is not queued.
   /// </summary>
   public override void Enqueue(ICollectionNode node, object before)
   {
      lock (this.tasks)
      {
         if (!this.Insert(node, before))
         {
            return;
         }
         // Kept equal to the queue size so the worker can test for pending work.
         this.pendingCount = this.tasks.Count;
      }
      // Subscribing after the lock is released means a task that finishes at once still finds
      // itself queued and is removed.
      node.AddStateChangedHandler(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
      EventDispatch.Raise<ItemEventArgs>(this.busyHandler, this, new ItemEventArgs());
      this.signal.Set();
   }

   /// <summary>
   /// Stops the queue: with drain, after the queued tasks have run; without, at once.
   /// </summary>
   public override void Stop(bool drain)
   {
      // Passes itself as owner, so a draining stop always has an owner and waits for the queue to
      // empty.
      this.Stop(drain, this);
   }

   public override void Stop(bool drain, object by)
   {
      // Example: Stop(true, x) with two tasks queued sets owner to x, and the worker exits after
      // both have left. Stop(false, x) clears owner, and the worker exits at its next wake.
      this.owner = drain ? by : null;
      this.stopping = true;
      this.signal.Set();
   }
}

/// <summary>
/// The queue state and the operations both task queues share are in TaskQueueBase.
/// </summary>
internal sealed partial class TaskQueueProcessor : TaskQueueBase
{
}
