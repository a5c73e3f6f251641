namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Define the state of the payment transaction coming back from the server.
	/// </summary>
	enum PaymentState
	{
		/// <summary>
		/// Unknown is the zero value, so an unset PaymentState reads as Unknown.
		/// </summary>
		Unknown,
		Booked,
		Cancelled,
		Created,
		Failed, 
		Pending
	}
}
