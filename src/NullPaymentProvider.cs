/*
 * A PaymentProvider that passes its JSON data and factory to the base and supplies no controller.
 */
#pragma warning disable 1591

internal sealed class NullPaymentProvider : global::Pridavex.GarneMex.API.Model.PaymentProvider
{

	public NullPaymentProvider(global::IJsonValue data, global::PaymentProviderFactory factory) : base(data, factory)
	{

	}
	
	internal override global::Pridavex.GarneMex.API.IPaymentProviderController CreateController(global::Pridavex.GarneMex.API.PridavexClient client, global::Pridavex.GarneMex.API.Model.PaymentMethod paymentMethod)
	{
		// Callers receive null, not a controller object.
		return null;
	}
	

}
#pragma warning restore 1591
