namespace Pridavex.GarneMex.API {

  /// <summary>
  /// The end-user licence prompt handed to the game by PridavexClient.LicenseRequiresAcceptance.
  /// Registration waits until the game calls Accept or Reject.
  /// </summary>
  public interface ILicenseGuard {

    /// <summary>
    /// Gets whether the licence has been accepted.
    /// </summary>
    bool IsLicenseAccepted { get; }

    /// <summary>
    /// Gets the licence text, if there is one.
    /// </summary>
    string EULA { get; }

    /// <summary>
    /// Gets the address of the page that shows the licence.
    /// </summary>
    string URL { get; }

    /// <summary>
    /// Called when the end user agrees with the licence; registration continues.
    /// </summary>
    void Accept();

    /// <summary>
    /// Called when the end user rejects the licence; registration fails.
    /// </summary>
    void Reject();
  }
}
