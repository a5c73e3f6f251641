using System;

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
            Log.Debug(StringTable.Get(-1558475399));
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
      Log.Info(StringTable.Get(-1558475347));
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
            Log.Debug(exception);
         }
      }
   }
}
