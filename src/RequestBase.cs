using System;
using Pridavex.GarneMex.API;

/// <summary>
/// Base class of requests: runs a request, handles its server response and its cancellation.
/// </summary>
internal abstract partial class RequestBase : RequestHandler, ICollectionNode
{
    /// <summary>
    /// Handles a server response. Once the request has finished (cancelled, failed or succeeded), a
    /// late response is only logged, so the final state and error are left as they were.
    /// </summary>
    public override void ProcessResult(IResponse response)
    {
        if (GetState() == RequestState.FinishedWithCancel ||
            GetState() == RequestState.FinishedWithFailure ||
            GetState() == RequestState.FinishedWithSuccess)
        {
            Log.WriteInfo(StringTable.Get(-1558458630) + Remove() + StringTable.Get(-1558458576));
            return;
        }

        // Terms are read from the headers before the error check. A response with no headers
        // stores null terms.
        SetTerms(response.GetHeaders() != null ? response.GetHeaders()[StringTable.Get(-1558458567), (string)null].StringValue : null);

        ServerError result = new ServerError(response);
        // A response with no error still fails when accepted terms are set and differ from the
        // response terms. The comparison ignores case and uses the invariant culture. With no
        // accepted terms, this check is skipped.
        if (!result.IsError() && GetAcceptedTerms() != null && string.Compare(GetAcceptedTerms(), response.GetTerms(), StringComparison.InvariantCultureIgnoreCase) != 0)
        {
            result = new ServerError(result.GetHttpStatus(), StringTable.Get(-1558458608), StatusCode.InvalidServerOperation, ErrorCode.MandatoryParamValueNotAllowed);
        }
        if (result.IsError())
        {
            RequestStepResult processingResult;
            // Both branches behave the same apart from tracing. If the error handler throws, the
            // request fails and HandleResponse is never reached.
            if (IsLoggingEnabled())
            {
                Log.WriteInfo(StringTable.Get(-1558458463) + result.GetMessage() + StringTable.Get(-1558474533));
                try
                {
                    processingResult = HandleServerErrorTraced(response, ref result);
                }
                catch (Exception ex)
                {
                    Log.WriteInfo(ex);
                    SetError(new PridavexError(ex));
                    SetState(RequestState.FinishedWithFailure);
                    return;
                }
            }
            else
            {
                try
                {
                    processingResult = HandleServerError(response, ref result);
                }
                catch (Exception ex)
                {
                    Log.WriteInfo(ex);
                    SetError(new PridavexError(ex));
                    SetState(RequestState.FinishedWithFailure);
                    return;
                }
            }

            // Continue goes on to HandleResponse despite the error. Any value other than the three
            // known ones is turned into a failure.
            switch (processingResult)
            {
                case RequestStepResult.FinishWithFailure:
                    // The handler receives result by ref and may replace it, so the stored error
                    // is whatever it left.
                    SetError((PridavexError)result);
                    Log.WriteInfo(StringTable.Get(-1558458482) + GetError().ToString() + StringTable.Get(-1558458376));
                    SetState(RequestState.FinishedWithFailure);
                    return;
                case RequestStepResult.FinishWithSuccess:
                    Log.WriteInfo(StringTable.Get(-1558458431));
                    SetState(RequestState.FinishedWithSuccess);
                    return;
                case RequestStepResult.Continue:
                    Log.WriteInfo(StringTable.Get(-1558459334));
                    break;
                default:
                    SetError(new PridavexError(new InvalidOperationException(StringTable.Get(-1558459362) + processingResult)));
                    Log.WriteInfo(StringTable.Get(-1558458482) + GetError().ToString() + StringTable.Get(-1558458376));
                    SetState(RequestState.FinishedWithFailure);
                    return;
            }
        }

        // Reached with no error or after Continue. The success state is left to HandleResponse,
        // and any exception it throws ends the request with failure.
        try
        {
            HandleResponse(response);
        }
        catch (Exception ex)
        {
            Log.WriteInfo(ex);
            SetError(new PridavexError(ex));
            SetState(RequestState.FinishedWithFailure);
        }
    }

    /// <summary>
    /// Connection-level failure. The event is marked unhandled. An error set earlier is kept;
    /// otherwise a generic connection error is stored. The request always ends in
    /// FinishedWithFailure.
    /// </summary>
    public virtual void HandleFailure(ProgressEventArgs args)
    {
        Log.WriteInfo(string.Format(StringTable.Get(-1558459310), GetType().Name, args.GetException().GetType().Name, args.GetException().Message));
        args.SetHandled(false);

        if (GetError() == null)
        {
            SetError(new PridavexError(StringTable.Get(-1558459259), StatusCode.InvalidServerConnection, ErrorCode.ClientInternalError));
        }

        SetState(RequestState.FinishedWithFailure);
    }

    public virtual void Add(IObservableSource source)
    {
        if (GetState() == RequestState.Cancelling)
        {
            return;
        }
        Log.WriteInfo(StringTable.Get(-1558459195) + Remove() + StringTable.Get(-1558474533));

        Prepare();
        // The request may finish here without contacting the server. A failure without an error
        // gets a generic client error, so the log line below has one to print.
        RequestStepResult result = TryFinishEmptyRange();
        if (result == RequestStepResult.FinishWithFailure)
        {
            if (GetError() == null)
            {
                SetError(new PridavexError(StringTable.Get(-1558459182), StatusCode.InvalidServerRequest, ErrorCode.ClientInternalError));
            }
            Log.WriteInfo(StringTable.Get(-1558459087) + Remove() + StringTable.Get(-1558459128) + GetError().ToString() + StringTable.Get(-1558458376));
            SetState(RequestState.FinishedWithFailure);
            return;
        }
        if (result == RequestStepResult.FinishWithSuccess)
        {
            Log.WriteInfo(StringTable.Get(-1558459087) + Remove() + StringTable.Get(-1558459050));
            SetState(RequestState.FinishedWithSuccess);
            return;
        }

        // State is checked again under the connection lock that Remove also takes. A cancel that
        // lands between the checks therefore stops the send.
        lock (GetConnection())
        {
            if (GetState() != RequestState.Cancelling && GetState() != RequestState.FinishedWithCancel)
            {
                SetState(RequestState.Executing);
                SendRequest();
            }
        }
    }

    public void Remove(object arg)
    {
        lock (GetConnection())
        {
            if (GetState() == RequestState.Cancelling || GetState() == RequestState.FinishedWithCancel ||
                GetState() == RequestState.FinishedWithFailure || GetState() == RequestState.FinishedWithSuccess)
            {
                return;
            }
            Log.WriteInfo(StringTable.Get(-1558458985) + Remove() + (StringTable.Get(-1558458901) + (arg != null ? arg.ToString() : StringTable.Get(-1558469420)) + StringTable.Get(-1558474533)));

            // The connection is cancelled only when the request was executing; in any earlier
            // state nothing has been sent.
            bool wasExecuting = GetState() == RequestState.Executing;
            SetState(RequestState.Cancelling);
            if (wasExecuting)
            {
                GetConnection().Cancel();
            }

            // Subtasks are cancelled with the same arg, after OnSubtaskCancelled is passed to each
            // one.
            if (subtasks != null)
            {
                foreach (ICollectionNode subtask in subtasks)
                {
                    subtask.Remove(new EventHandler<CollectionEventArgs>(OnSubtaskCancelled));
                    subtask.Remove(arg);
                }
            }
        }

        // Runs outside the lock. Only an error whose status is RequestCancelled gives
        // FinishedWithCancel. A null arg leaves no error and gives FinishedWithFailure.
        SetError((PridavexError)arg);
        SetState(GetError() != null && GetError().Status == StatusCode.RequestCancelled ? RequestState.FinishedWithCancel : RequestState.FinishedWithFailure);
    }
}
