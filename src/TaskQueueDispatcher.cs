using System;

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
         Log.Debug(StringTable.Get(-1558475375));
         EventDispatch.Raise<ErrorEventArgs>(this.idleHandler, this, new ErrorEventArgs(this, !this.running));
      }
   }

   private void ExecuteTask(ICollectionNode task)
   {
      try
      {
         Log.Debug(StringTable.Get(-1558475327) + task.Remove() + StringTable.Get(-1558474533));
         this.currentTask = task;
         task.Add(this);
      }
      catch (Exception exception)
      {
         ProgressEventArgs e = new ProgressEventArgs(this, task, exception);
         EventDispatch.Raise<ProgressEventArgs>(this.taskFailedHandler, this, e);
         if (!e.IsHandled())
         {
            Log.Debug(exception);
         }
      }
   }
}
