/// <summary>
/// Key names of the objects that requests write for the server, such as a message.
/// </summary>
internal static class PersistentRequestObject
{
	internal static class Keys
	{
		/// <summary>
		/// The message text.
		/// </summary>
		internal const string MessageText = "text";

		/// <summary>
		/// Holds the message target object (its type and id).
		/// </summary>
		internal const string MessageTarget = "target";

		/// <summary>
		/// Id of the message target.
		/// </summary>
		internal const string TargetID = "target_id";

		/// <summary>
		/// Type name of the message target.
		/// </summary>
		internal const string TargetType = "target_type";

		/// <summary>
		/// Id of the receiver kind (a social network, e-mail or Anyone).
		/// </summary>
		internal const string ToType = "receiver";

		/// <summary>
		/// Users or e-mail addresses the message goes to through that receiver.
		/// </summary>
		internal const string ToList = "to";
	}
}
