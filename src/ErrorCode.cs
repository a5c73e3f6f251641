namespace Pridavex.GarneMex.API {

  /// <summary>
  /// Refines the StatusCode of a PridavexError. The server sends the number of the code with an
  /// error; codes below 200 are raised by the client itself.
  /// </summary>
  public enum ErrorCode : int {

    /// <summary>
    /// No further detail.
    /// </summary>
    Undefined = 0,

    /// <summary>
    /// The client failed internally, for example a request threw an exception.
    /// </summary>
    ClientInternalError = 100,

    /// <summary>
    /// Registering the device or authenticating the session failed.
    /// </summary>
    RegistrationFailed = 200,

    /// <summary>
    /// The request needs a registration that has not been completed.
    /// </summary>
    RegistrationIncomplete = 201,

    /// <summary>
    /// The arguments of a user update were not valid; ErrorDetail holds a UserUpdateDetailsMask.
    /// </summary>
    UserInvalidArguments = 300,

    /// <summary>
    /// The device is not valid for the user; ErrorDetail holds a UserUpdateDetailsMask.
    /// </summary>
    UserInvalidDevice = 301,

    /// <summary>
    /// The login was refused because of its language; ErrorDetail holds a UserUpdateDetailsMask.
    /// </summary>
    UserInvalidLoginDueToBadLanguage = 302,

    /// <summary>
    /// The user was not found; ErrorDetail holds a UserUpdateDetailsMask.
    /// </summary>
    UserNotFound = 303,

    /// <summary>
    /// The game has no released achievement list.
    /// </summary>
    GameWithoutReleasedAchievementList = 400,

    /// <summary>
    /// The game item has not been purchased.
    /// </summary>
    GameItemNotPurchased = 401,

    /// <summary>
    /// The payment could not be booked.
    /// </summary>
    PaymentBookGeneralError = 500,

    /// <summary>
    /// The social network is not connected any more; ErrorDetail holds a
    /// SocialProviderErrorDetailsMask.
    /// </summary>
    SocialProviderDisconnected = 600,

    /// <summary>
    /// A mandatory parameter has a value that is not allowed, for example terms that differ from
    /// the accepted ones.
    /// </summary>
    MandatoryParamValueNotAllowed = 700
  }
}
