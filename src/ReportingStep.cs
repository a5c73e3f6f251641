using System;
using System.Diagnostics;

internal sealed class ReportingStep : StepBase, IDisposable, IGameConnection
{
  [DebuggerStepThrough]
  protected override bool ReportAndRun(StepContext context, IResponse response)
  {
    Log.Info(string.Format(StringTable.Get(-1558456535), response.GetDescription()));
    this.StoreResponse(response);
    return base.ReportAndRun(context, response);
  }
}
