using System;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// The StatusCode defines the list of possible PridavexErrors. The error mainly comes from the Pridavex server but also from the client sdk itself.
	/// </summary>
	public enum StatusCode : int
	{
		/// <summary>
		/// An unidentified error happened during the process.
		/// </summary>
		Undefined = 0,


		//
		// 2xx: Success
		//
		/// <summary>
		/// The request has been successed.
		/// </summary>
		Success = 200,

		/// <summary>
		/// A new object has been created on the server.
		/// </summary>
		Created = 201,

		/// <summary>
		/// The terminal error status for all 2xx-codes.
		/// </summary>
		SuccessLast = 299,


		//
		// 30x: Conflicts
		//

		/// <summary>
		/// There are multiple options for the resource that the client and the server agree on.
		/// </summary>
		MultipleChoices = 300,


		//
		// 4xx: Request related errors
		//

		/// <summary>
		/// The authentication failed.
		/// E.g. User authentication failed due to an invalid PIN code or wrong userUid.
		/// </summary>
		AuthenticationError = 401,

		/// <summary>
		/// The registration failed. This indicates that an invalid device ID has been detected.
		/// E.g. Device authentication failed due to a bad request with a bad deviceUid or a device which has already been verified for another user.
		/// </summary>
		RegistrationError = 403,

		/// <summary>
		/// The resource you requested does not exist on the server.
		/// E.g. specified game was not found
		/// </summary>
		NotFound = 404,

		/// <summary>
		/// The request clashes with data already on the server. For user updates the detail arrives
		/// as UserUpdateDetailsMask flags, which can combine; NameTaken together with EmailTaken
		/// has the value 4 | 1 = 5.
		/// </summary>
		Conflict = 409,

		/// <summary>
		/// A parameter you tried to set is already/still established and cannot be changed.
		/// E.g. When trying to change the user name.
		/// </summary>
		ParameterAlreadySet = 410,

		/// <summary>
		/// The request parameters cannot be used together, for example a deviceUid and a loginName
		/// both given. The detail arrives as SocialProviderErrorDetailsMask flags.
		/// </summary>
		IncompatibleParameters = 422,

		//
		// 5xx: Server related errors
		//

		/// <summary>
		/// An invalid server connection occurred.
		/// There is something wrong with the server connection.
		/// </summary>
		InvalidServerConnection = 500,

		/// <summary>
		/// An invalid server request occurred.
		/// It seems the server couldn't accept the request.
		/// </summary>
		InvalidServerRequest = 502,

		/// <summary>
		/// An invalid server operation occurred.
		/// The server has requested operation.
		/// You might want to retry later, but for now it failed.
		/// </summary>
		InvalidServerOperation = 504,

		//
		// 6xx: Client Side errors
		//

		/// <summary>
		/// The request was canceled manually.
		/// </summary>
		RequestCancelled = 601,

		/// <summary>
		/// The user is offline or the connection to the server failed.
		/// </summary>
		RequestServerUnavailable = 602,

		/// <summary>
		/// A request was issued while the same request is still running. Codes from 600 up come
		/// from the client itself, while the 2xx to 5xx members use the numbers of HTTP status
		/// codes.
		/// </summary>
		RequestAlreadyProcessing = 603,

		/// <summary>
		/// The user cancelled the terms and conditions step. Because SuccessLast closes the success
		/// range, any code from 200 to 299 counts as success, not only Success and Created.
		/// </summary>
		IntentionTermsAndConditionsCancelled = 604,

		/// <summary>
		/// The message's target is missing, messageTarget should not be nil.
		/// </summary>
		MessageTargetMissing = 605,

		/// <summary>
		/// The message's target doesn't contain a valid identifier, targetIdentifier should not be nil.
		/// </summary>
		MessageTargetIdentifierInvalid = 606,

		/// <summary>
		/// The message's receiver is missing, receiver should not be nil.
		/// </summary>
		MessageReceiverMissing = 607,

		/// <summary>
		/// The receiver is not connected.
		/// </summary>
		MessageProviderNotConnected = 608,

		/// <summary>
		/// The payment credential are invalid (payment not supported, invalid nonce or signature ...).
		/// </summary>
		InvalidPaymentCredential = 609,

		/// <summary>
		/// In Apps context, the payment info of the game and method does not match (eg invalid combination of amount, currency and codename).
		/// </summary>
		IncompatiblePaymentInfo = 610,

		/// <summary>
		/// Invalid product type. For instance: currency won't have ReceiptType 'setThreshold'.
		/// </summary>
		InvalidProductType = 611,

		// NoValueErrors / 3xxx

		/// <summary>
		/// There is no previous range.
		/// </summary>
		NoPreviousRange = 3000,

		/// <summary>
		/// There is no next range.
		/// </summary>
		NoNextRange = 3001,

		/// <summary>
		/// Requesting to load the next range is out of range.
		/// </summary>
		OutOfRange = 3002,

		/// <summary>
		/// When trying to connect to a social provider, a cancellation has been made.
		/// </summary>
		SocialProviderConnectCancelled = 7000,

		/// <summary>
		/// The user trying to disconnect to a social provider when not connected.
		/// </summary>
		SocialProviderNotConnected = 7001,
	}

	/// <summary>
	/// Define a set of constants that is sent to the client if there is a detail in the 409 error.
	/// An example would be updating the user with a duplicate name resulting in the 409 error and the value being set to UserunameExists.
	/// </summary>
	[Flags]
	public enum UserUpdateDetailsMask : int
	{
		/// <summary>
		/// The email already exists.
		/// </summary>
		EmailTaken = 1 << 0,

		/// <summary>
		/// The email doesn't follow the correct email format.
		/// </summary>
		EmailInvalid = 1 << 1,

		/// <summary>
		/// The User name already exists.
		/// </summary>
		NameTaken = 1 << 2,

		/// <summary>
		/// The User name doesn't match the regular expression e.g. ^[a-zA-Z0-9_\\\\.\\\\-]*$.
		/// </summary>
		NameInvalid = 1 << 3,

		/// <summary>
		/// The User name is too short when trying to update the User name with an invalid character.
		/// </summary>
		NameTooShort = 1 << 4,

		/// <summary>
		/// The Image is too large when updating the user's image and the value is too high.
		/// </summary>
		ImageTooLarge = 1 << 5,

		/// <summary>
		/// The Image format is incorrect when updating the user's image e.g. not a png or gif.
		/// </summary>
		UnsupportedMimeType = 1 << 6
	}

	/// <summary>
	/// Define a set of constants that is sent to the client if there is a detail in the 422 error.
	/// An example would be specifying both a deviceUid and loginName which would result in the 422 error being returned with one of the below values.
	/// </summary>
	[Flags]
	public enum SocialProviderErrorDetailsMask : int
	{
		/// <summary>
		/// The Facebook provider is not activated on the dashboard.
		/// </summary>
		Facebook = 1 << 0,

		/// <summary>
		/// The Twitter provider is not activated on the dashboard.
		/// </summary>
		Twitter = 1 << 1,

		/// <summary>
		/// The MySpace provider is not activated on the dashboard.
		/// </summary>
		MySpace = 1 << 2,
	}
}
