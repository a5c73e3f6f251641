namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Define the type of a given activity.
	/// </summary>
	public enum ActivityTargetType
	{
		/// <summary>
		/// No type.
		/// </summary>
		None,

		/// <summary>
		/// Represents a Challenge activity.
		/// </summary>
		Challenge,

		/// <summary>
		/// Represents a Score activity.
		/// </summary>
		Score,

		/// <summary>
		/// Represents an Achievement activity.
		/// </summary>
		Achievement,

		/// <summary>
		/// Represents a Friend activity.
		/// </summary>
		Friends,

		/// <summary>
		/// Represents a promotion payment activity.
		/// </summary>
		PromotionPayment,

		/// <summary>
		/// The facebook type, means an activitiy has been posted from the facebook provider.
		/// </summary>
		Facebook,

		/// <summary>
		/// The twitter type, means an activitiy has been posted from the twitter provider.
		/// </summary>
		Twitter
	}
}
