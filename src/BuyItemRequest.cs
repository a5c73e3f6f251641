/*
 * Builds a purchase request for one user in one game. The constructor sets the HTTP method,
 * Prepare builds the path from both IDs, and WriteBody sends the payment info.
 */
using System;
using Pridavex.GarneMex.API.Model;

sealed class BuyItemRequest : PaymentRequest
{
	public BuyItemRequest(Game game, User user, IUserSession paymentInfo, EventHandler<PaymentEventArgs> callback, IGameConnection connection) : base(game, user, paymentInfo, callback, connection)
	{
		SetHttpMethod(StringTable.Get(-1558461590));
	}

	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + GetGame().ID + StringTable.Get(-1558461815) + GetUser().ID + StringTable.Get(-1558447332));
	}

	protected override void WriteBody(IJsonWriter writer)
	{
		using (writer.WriteObject())
		{
			// The property name is the same StringTable key the base class uses to read the result
			// from a reply.
			writer.WritePropertyName(StringTable.Get(-1558467185));
			GetPaymentInfo().SaveTo(writer);
		}
	}
}
