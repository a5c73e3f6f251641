/*
 * Confirms one existing payment, so the path ends in the payment info's ID. No callback is passed
 * to the base, so no callback can turn a reply into a failure.
 */
using Pridavex.GarneMex.API.Model;

sealed class ConfirmPurchaseRequest : PaymentRequest
{
	public ConfirmPurchaseRequest(Game game, User user, IUserSession paymentInfo, IGameConnection connection) : base(game, user, paymentInfo, null, connection)
	{
		SetHttpMethod(StringTable.Get(-1558458748));
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + GetGame().ID + StringTable.Get(-1558461815) + GetUser().ID + StringTable.Get(-1558447252) + GetPaymentInfo().ID);
	}

	protected override void WriteBody(IJsonWriter writer)
	{
		// Nothing is written between these two calls, so no payment fields go into the body.
		writer.BeginObject();
		writer.WriteEndObject();
	}
}
