/*
 * Turns each entry of the response's top-level array into a payment method for the request's game
 * item, using the session's payment method factory. An entry is kept only when the factory returns
 * a method with at least one price. ControllerRequest.HandleResponse then trims the list to the
 * requested range.
 */
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Builds the list of payment methods with prices for a game item from a response.
/// </summary>
internal partial class GameItemRequest : ControllerRequest
{
    protected override IList CreateItemList(IResponse response)
    {
        List<PaymentMethod> paymentMethods = new List<PaymentMethod>();

        Log.WriteInfo(StringTable.Get(-1558447269));
        // A null response or body gives an empty list. Entries without the key are skipped.
        if (response != null && response.GetBody() != null)
        {
            PaymentMethod paymentMethod;
            foreach (IJsonValue value in response.GetBody().ArrayItems)
            {
                if (value.Contains(StringTable.Get(-1558447176)))
                {
                    paymentMethod = GetConnection().GetSession().GetPaymentMethodFactory().CreatePaymentMethod(GetGameItem(), value[StringTable.Get(-1558447176)]);
                    if (paymentMethod != null && paymentMethod.Prices.Length > 0)
                    {
                        paymentMethods.Add(paymentMethod);
                    }
                }
            }
        }
        return paymentMethods;
    }
}
