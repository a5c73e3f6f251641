namespace Pridavex.GarneMex.API.Model {

  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Base class of session event objects.
  /// </summary>
  public class SessionEventArgs : EventArgs {

    private Session _session;

    /// <summary>
    /// Gets the session.
    /// </summary>
    public Session Session {
      get { return _session; }
    }

    private void SetSession(Session value) {
      _session = value;
    }

    /// <summary>
    /// Every session event carries a session, and derived arguments rely on this for their
    /// current-value properties.
    /// </summary>
    internal SessionEventArgs(Session session) {
      if (session == null) {
        throw new ArgumentNullException("session");
      }
      SetSession(session);
    }
  }
}
