/*
 * Ends with success at once when the connection's credentials show the license already accepted.
 * Otherwise it moves to Executing and raises its completed handlers. It then stays in that state
 * until OnTermsAccepted or OnTermsCancelled sets the final state, so one of those two must be
 * called to finish it.
 */
using System;
using Pridavex.GarneMex.API;

/// <summary>
/// Asks for the license terms to be accepted unless they already are.
/// </summary>
internal sealed partial class NotifyingRequest : RequestBase
{
    public override void ExecuteRequest(IObservableSource source)
    {
        Log.WriteInfo(StringTable.Get(-1558459195) + GetLogName() + StringTable.Get(-1558474533));
        if (GetConnection().GetCredentials().IsLicenseAccepted)
        {
            Log.WriteInfo(StringTable.Get(-1558461055));
            SetState(RequestState.FinishedWithSuccess);
            return;
        }

        lock (GetConnection())
        {
            // The state is checked again under the connection lock, which Cancel also takes, so a
            // cancel that came first stops the handlers from being raised.
            if (GetState() != RequestState.Cancelling && GetState() != RequestState.FinishedWithCancel)
            {
                SetState(RequestState.Executing);
                Log.WriteInfo(StringTable.Get(-1558460938));
                EventDispatch.Raise<EventArgs>(CompletedHandlers, this, EventArgs.Empty);
            }
        }
    }

    public void OnTermsAccepted()
    {
        Log.WriteInfo(StringTable.Get(-1558460973));
        SetState(RequestState.FinishedWithSuccess);
    }

    public void OnTermsCancelled()
    {
        Log.WriteInfo(StringTable.Get(-1558447572));
        // A cancel by the user ends in FinishedWithCancel but still stores a RegistrationFailed
        // error, so callers find an error to report.
        SetError(new PridavexError(StringTable.Get(-1558447559), StatusCode.IntentionTermsAndConditionsCancelled, ErrorCode.RegistrationFailed));
        SetState(RequestState.FinishedWithCancel);
    }
}
