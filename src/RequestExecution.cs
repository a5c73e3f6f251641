/*
 * Moves an operation into execution when completion arrives, unless it has already finished or is
 * being cancelled. If mq().azd() reports Finished, it only marks the operation
 * FinishedWithSuccess. Otherwise, under the StateLock, it sets Executing, subscribes abu and abv,
 * and calls lr with abt when abt is set.
 */
#define TRACE
using System;
using System.Threading;
using Pridavex.GarneMex.API.Model;

internal sealed partial class RequestExecution : RequestOperation
{
    public override void CompleteRequest(CompletionArgs args)
    {
        TraceLog.WriteMessage("Entering processor " + this.__n756ba089855ad5a3459d3756() + ".");
        if (base.mq().azd() == ae.Finished)
        {
            TraceLog.WriteMessage("Processor " + this.__n756ba089855ad5a3459d3756() + " seems to be finished already.");
            base.mq(OperationState.FinishedWithSuccess);
        }
        else
        {
            StateLock stateLock = base.mq();
            Monitor.Enter(stateLock);
            try
            {
                // The state is checked and set to Executing inside one lock, so other code that
                // locks the same StateLock cannot change it in between. Cancelling or
                // FinishedWithCancel leaves everything as it is.
                if (base.__n2a58cf095340fbeebcf197a4() != OperationState.Cancelling && base.__n2a58cf095340fbeebcf197a4() != OperationState.FinishedWithCancel)
                {
                    base.mq(OperationState.Executing);
                    base.mq().kx(new EventHandler<cg>(this.abu));
                    base.mq().kz(new EventHandler<cg>(this.abv));
                    // A null abt selects the lr overload without it; both overloads receive the
                    // current state.
                    if (this.abt != null)
                    {
                        base.mq().lr(this.abt, base.__n2a58cf095340fbeebcf197a4());
                    }
                    else
                    {
                        base.mq().lr(base.__n2a58cf095340fbeebcf197a4());
                    }
                }
            }
            finally
            {
                Monitor.Exit(stateLock);
            }
            TraceLog.WriteMessage("Exiting.");
        }
    }
}
