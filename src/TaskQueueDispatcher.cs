/*
 * Runs queued tasks one at a time without a thread of its own: tasks start on the thread that
 * starts the queue, enqueues a task or finishes one. Enqueue inserts the task, subscribes to its
 * state changes, raises the busy event and tries the head. When a task finishes, its handler
 * removes it and starts the next. An idle event follows once the queue empties after a task ran.
 * ProcessNext runs under the tasks lock, so task.Run runs while that lock is held.
 */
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
         // A head that is already started is still running, so nothing new starts until it
         // finishes.
         if (!task.IsStarted())
         {
            this.ExecuteTask(task);
            return;
         }
      }
      else if (this.currentTask != null)
      {
         this.currentTask = null;
         Log.WriteDebug(StringTable.Get(-1558475375));
         // The flag passed here is false, because the queue is still running; Stop raises the same
         // event with true.
         EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, !this.running));
      }
   }

   private void ExecuteTask(ICollectionNode task)
   {
      try
      {
         Log.WriteDebug(StringTable.Get(-1558475327) + task.GetLogName() + StringTable.Get(-1558474533));
         this.currentTask = task;
         task.Run(this);
      }
      catch (Exception exception)
      {
         // A task whose Run throws is not removed here; only its finished state takes it out of
         // the queue. The exception is logged only when no failed handler marks it handled.
         ProgressEventArgs e = new ProgressEventArgs(this, task, exception);
         EventDispatch.Raise<ProgressEventArgs>(this.taskFailedHandler, this, e);
         if (!e.IsHandled())
         {
            Log.WriteDebug(exception);
         }
      }
   }

   private bool running;

   public override void Start()
   {
      lock (this.tasks)
      {
         this.running = true;
         this.ProcessNext();
      }
   }

   private void OnTaskChanged(object sender, CollectionEventArgs e)
   {
      if (!e.IsFinished())
      {
         return;
      }
      // The handler is detached before the lock is taken, so a finished task cannot trigger a
      // second removal.
      e.GetRequest().RemoveStateChangedHandler(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
      lock (this.tasks)
      {
         this.tasks.Remove(e.GetRequest());
         this.ProcessNext();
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
         node.AddStateChangedHandler(new EventHandler<CollectionEventArgs>(this.OnTaskChanged));
         EventDispatch.Raise<ItemEventArgs>(this.busyHandler, this, new ItemEventArgs());
         this.ProcessNext();
      }
   }

   /// <summary>
   /// Stops starting tasks; with drain, the queued ones still run first.
   /// </summary>
   public override void Stop(bool drain)
   {
      this.Stop(drain, null);
   }

   public override void Stop(bool drain, object by)
   {
      lock (this.tasks)
      {
         // Stopping with drain while tasks are queued changes nothing: running stays true and the
         // queued tasks go on.
         if (!drain || this.tasks.Count == 0)
         {
            this.running = false;
            EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, true));
         }
      }
   }
}

/// <summary>
/// The queue state and the operations both task queues share are in TaskQueueBase.
/// </summary>
internal sealed partial class TaskQueueDispatcher : TaskQueueBase
{
}
