using Pridavex.GarneMex.API.Model;

/// <summary>
/// One price of a payment method or a price tier, read from its money record.
/// </summary>
internal sealed class Price : Money
{
	internal Price(IJsonValue amount) : base(amount)
	{
	}
}
