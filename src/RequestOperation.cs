/*
 * Drives one request-based operation through its states. Execute either processes a response
 * already present in the RequestContext, on the main thread or not as HandlesOnMainThread decides,
 * or sends a new request; a Continue result also leads to sending. HandleException and
 * CompleteRequest are the failure and completion callbacks. Completion either finishes the
 * operation or, under the state lock, marks it Executing and asks the lock object to execute the
 * request again. Cancel sets Cancelling under the same lock, cancels an executing request and all
 * observers, then picks a final state from the context it was given.
 */
using System;
using Pridavex.GarneMex.API;

abstract internal class RequestOperation : Operation, ICancelable
{
    public override void Execute(RequestContext request)
    {
        // Any finished state turns a repeated Execute into a logged no-op, so a finished operation
        // is not restarted by a late call.
        if (GetState() == OperationState.FinishedWithCancel || GetState() == OperationState.FinishedWithFailure || GetState() == OperationState.FinishedWithSuccess)
        {
            TraceLog.WriteMessage("request already submitted " + GetName() + StringResources.GetString(-602874329));
            return;
        }

        var info = new ResponseParser(request);

        // Without a response, the switch below is skipped and the request is sent directly at the
        // end.
        if (info.IsResponse())
        {
            ResultCode nextStatus;

            if (HandlesOnMainThread())
            {
                TraceLog.WriteMessage("Processing response " + info.GetResourcePath() + StringResources.GetString(-602874291));

                try
                {
                    // info is passed by ref, so the handler may replace the parser that the
                    // FinishWithFailure case later converts into the error.
                    nextStatus = HandleResponseOnMainThread(request, ref info);
                }
                catch (Exception exception)
                {
                    TraceLog.WriteMessageException(exception);

                    SetError(new PridavexError(exception));

                    SetState(OperationState.FinishedWithFailure);

                    return;
                }
            }
            else
            {
                try
                {
                    nextStatus = HandleResponse(request, ref info);
                }
                catch (Exception exception)
                {
                    TraceLog.WriteMessageException(exception);
                    SetError(new PridavexError(exception));
                    SetState(OperationState.FinishedWithFailure);
                    return;
                }
            }

            switch (nextStatus)
            {
                case ResultCode.FinishWithFailure:
                    // The error is produced by an explicit conversion of the response parser, so
                    // it describes the parsed response rather than an exception.
                    SetError((PridavexError)info);
                    TraceLog.WriteMessage(StringResources.GetString(-602874251) + GetError().ToString() + StringResources.GetString(-602877553));
                    SetState(OperationState.FinishedWithFailure);
                    return;

                case ResultCode.FinishWithSuccess:
                    TraceLog.WriteMessage("finish with success");
                    SetState(OperationState.FinishedWithSuccess);
                    return;

                case ResultCode.Continue:
                    TraceLog.WriteMessage("continue");
                    break;

                // Any ResultCode other than the three handled ones counts as a failure, with a
                // wrapped InvalidOperationException as the error.
                default:
                    SetError(new PridavexError(new InvalidOperationException("Unknown PostStatus:" + nextStatus)));
                    TraceLog.WriteMessage(StringResources.GetString(-602874251) + GetError().ToString() + StringResources.GetString(-602877553));
                    SetState(OperationState.FinishedWithFailure);
                    return;
            }
        }

        // always get in here if info is no response
        // otherwise get in here if nextStatus value in last if-scope was ResultCode.Continue

        try
        {
            // Send failures are recorded like handler failures: the exception is wrapped as the
            // error, the state becomes FinishedWithFailure and nothing is rethrown.
            SendRequest(request);
        }
        catch (Exception exception)
        {
            TraceLog.WriteMessageException(exception);
            SetError(new PridavexError(exception));
            SetState(OperationState.FinishedWithFailure);
        }
    }

    public virtual void HandleException(FailureInfo failure)
    {
        TraceLog.WriteMessage(String.Format("error occured while sending request '{0}': subject is '{1}' error is '{2}'", GetType().Name, failure.GetException().GetType().Name, failure.GetException().Message));

        // An error set earlier is kept; only a missing one is filled with a generic
        // client-internal error before the failure state is set.
        failure.Cancel(false);

        if (GetError() == null)
        {
            SetError(new PridavexError(StringResources.GetString(-602877622), StatusCode.InvalidServerConnection, ErrorCode.ClientInternalError));
        }

        SetState(OperationState.FinishedWithFailure);
    }

    public virtual void CompleteRequest(CompletionArgs args)
    {
        // A completion arriving during a cancel is ignored, because Cancel itself sets the final
        // state.
        if (GetState() == OperationState.Cancelling)
        {
            return;
        }

        TraceLog.WriteMessage("received notification: subject '" + GetName() + StringResources.GetString(-602874291));

        GetAndProcessResult();

        // GetPostStatus is read after GetAndProcessResult, so it reflects the result just
        // processed.
        ResultCode postStatus = GetPostStatus();

        if (postStatus == ResultCode.FinishWithFailure)
        {
            if (GetError() == null)
            {
                SetError(new PridavexError(StringResources.GetString(-602877778), StatusCode.InvalidServerRequest, ErrorCode.ClientInternalError));
            }

            TraceLog.WriteMessage(StringResources.GetString(-602877749) + GetName() + StringResources.GetString(-602877724) + GetError().ToString() + StringResources.GetString(-602877553));

            SetState(OperationState.FinishedWithFailure);
            return;
        }

        if (postStatus == ResultCode.FinishWithSuccess)
        {
            TraceLog.WriteMessage(StringResources.GetString(-602877749) + GetName() + StringResources.GetString(-602877918));

            SetState(OperationState.FinishedWithSuccess);
            return;
        }

        // Any status other than the two finishing ones reaches here. The cancel check is repeated
        // under the lock because Cancel may have run since the first check, and holding the same
        // lock that Cancel takes keeps a cancel from interleaving with the state change and the
        // new ExecuteRequest.
        lock (GetStateLock())
        {
            if (GetState() == OperationState.Cancelling || GetState() == OperationState.FinishedWithCancel)
            {
                return;
            }

            SetState(OperationState.Executing);

            GetStateLock().ExecuteRequest(this, GetState());
        }
    }

    public void Cancel(object context)
    {
        lock (GetStateLock())
        {
            if (GetState() == OperationState.Cancelling || GetState() == OperationState.FinishedWithCancel || GetState() == OperationState.FinishedWithFailure || GetState() == OperationState.FinishedWithSuccess)
            {
                return;
            }

            TraceLog.WriteMessage("receiving canceling of " + GetName() + (StringResources.GetString(-602877051) + (context != null ? context.ToString() : "null") + StringResources.GetString(-602874291)));

            // Captured before the state is overwritten; only an executing request has something to
            // cancel through the lock object.
            bool wasExecuting = GetState() == OperationState.Executing;
            SetState(OperationState.Cancelling);

            if (wasExecuting)
            {
                GetStateLock().CancelRequest();
            }

            // sync delegates
            if (observers != null)
            {
                // Each observer is detached from this operation's OnProgress handler before being
                // cancelled with the same context, so it stops reporting progress here.
                foreach (ICancelable observer in observers)
                {
                    observer.DetachFromSubject(new EventHandler<ProgressEventArgs>(OnProgress));
                    observer.Cancel(context);
                }
            }
        }

        // Done outside the lock. The final state is FinishedWithCancel only when the error from
        // the context has status RequestCancelled; any other error, or none, gives
        // FinishedWithFailure.
        SetError((PridavexError)context);
        SetState((GetError() != null && GetError().Status == StatusCode.RequestCancelled) ? OperationState.FinishedWithCancel : OperationState.FinishedWithFailure);
    }
}
