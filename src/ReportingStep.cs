using System;
using System.Diagnostics;
using Pridavex.GarneMex.API.Model;

internal sealed class ReportingStep : StepBase, IDisposable, IGameConnection
{
  /// <summary>
  /// The client's connection to the server of session's main endpoint; sandbox, when given, is
  /// the path of the sandbox on that server.
  /// </summary>
  public ReportingStep(Session session, string sandbox) : base(session, sandbox)
  {
  }

  /// <summary>
  /// The debugger steps over this method.
  /// </summary>
  [DebuggerStepThrough]
  protected override bool ReportAndRun(StepContext context, IResponse response)
  {
    Log.WriteInfo(string.Format(StringTable.Get(-1558456535), response.GetDescription()));
    // Done before the base handles the reply, so the first reply's terms are already the accepted
    // ones when it runs.
    this.KeepAcceptedTerms(response);
    return base.ReportAndRun(context, response);
  }

  /// <summary>
  /// Keeps the terms of the first reply that carries any: they are the terms the connection
  /// accepted, and a later reply with other terms fails its request.
  /// </summary>
  private void KeepAcceptedTerms(IResponse response)
  {
    if (GetAcceptedTerms() == null && response.GetTerms() != null)
    {
      SetAcceptedTerms(response.GetTerms());
    }
  }
}
