namespace Pridavex.GarneMex.API.Model {

  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Represents the event object reporting a user change.
  /// </summary>
  /// <remarks>
  /// Please note that the current user is being used for various operations valid during the current session only.
  /// Additionally a change of the current user triggers relevant updates in user interfaces, e.g. user's name.
  ///</remarks>
  public sealed class SessionUserChangedEventArgs : SessionEventArgs {

    private User _oldUser;
    private User _newUser;

    /// <summary>
    /// Gets the previous user.
    /// </summary>
    public User OldUser {
      get { return _oldUser; }
    }

    private void SetOldUser(User value) {
      _oldUser = value;
    }

    /// <summary>
    /// Gets the new user.
    /// </summary>
    public User NewUser {
      get { return _newUser; }
    }

    private void SetNewUser(User value) {
      _newUser = value;
    }

    /// <summary>
    /// Gets the current user.
    /// </summary>
    public User CurrentUser {
      // Read from the session when called, so it can differ from NewUser if the user changed again
      // after the event was raised.
      get { return this.Session.User; }
    }

    /// <summary>
    /// The new user is required; the old user may be null, for example when there was no user
    /// before.
    /// </summary>
    internal SessionUserChangedEventArgs(Session session, User oldUser, User newUser)
      : base(session) {
      if (newUser == null) {
        throw new ArgumentNullException("newUser");
      }
      SetOldUser(oldUser);
      SetNewUser(newUser);
    }
  }
}
