namespace Pridavex.GarneMex.API.Model {

  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Represents the event object reporting a change in session challenge.
  /// </summary>
  /// <seealso cref="Session.ChallengeChanged"/>
  public sealed class SessionChallengeChangedEventArgs : SessionEventArgs {

    private Challenge _oldChallenge;
    private Challenge _newChallenge;

    /// <summary>
    /// Gets the previous challenge.
    /// </summary>
    public Challenge OldChallenge {
      get { return _oldChallenge; }
    }

    private void SetOldChallenge(Challenge value) {
      _oldChallenge = value;
    }

    /// <summary>
    /// Gets the new challenge.
    /// </summary>
    public Challenge NewChallenge {
      get { return _newChallenge; }
    }

    private void SetNewChallenge(Challenge value) {
      _newChallenge = value;
    }

    /// <summary>
    /// Gets the current challenge.
    /// </summary>
    public Challenge CurrentChallenge {
      // Read from the session when called, so a later change to the session is reflected, unlike
      // NewChallenge.
      get { return this.Session.Challenge; }
    }

    /// <summary>
    /// The new challenge must not be null; the old one may be null when there was no previous
    /// challenge.
    /// </summary>
    internal SessionChallengeChangedEventArgs(Session session, Challenge oldChallenge, Challenge newChallenge)
      : base(session) {
      if (newChallenge == null) {
        throw new ArgumentNullException("newChallenge");
      }
      SetOldChallenge(oldChallenge);
      SetNewChallenge(newChallenge);
    }
  }
}
