/*
 * Runs queued cancelable requests one at a time from the front of aca. ProcessNextRequest returns
 * at once while acb is false. With requests waiting, it starts the front one only if that request
 * is Ready. With none waiting, it clears the current request and raises ace. StartRequest reports
 * any exception through acf instead of letting it propagate.
 */
#define TRACE
using System;
using System.Windows.Threading;

internal sealed partial class RequestQueue : CompletionArgs
{
    private void ProcessNextRequest()
    {
        if (!this.acb)
        {
            return;
        }
        if (this.aca.Count > 0)
        {
            ICancelable next = this.aca[0];
            // A front request that is not Ready is left in place and nothing starts; this method
            // never removes it.
            if (next.__n2a58cf095340fbeebcf197a4() == ad.Ready)
            {
                this.StartRequest(next);
                return;
            }
        }
        else
        {
            this.acd = null;
            TraceLog.WriteWarning("No pending requests, done.");
            // acb is true at this point, so the ac event always receives false here.
            ha.ain<ac>(this.ace, this, new ac(this, !this.acb));
        }
    }
    private void StartRequest(ICancelable request)
    {
        try
        {
            TraceLog.WriteWarning("Start processing pending request " + request.__n756ba089855ad5a3459d3756() + ".");
            this.acd = request;
            request.__n2a58cf095340fbeebcf197a4(this);
        }
        catch (Exception ex)
        {
            FailureInfo failure = new FailureInfo(this, request, ex);
            ha.ain<FailureInfo>(this.acf, this, failure);
            // The warning is logged only when bco() on the failure is still false after the acf
            // handlers ran.
            if (!failure.bco())
            {
                TraceLog.WriteWarningException(ex);
            }
        }
    }
}
