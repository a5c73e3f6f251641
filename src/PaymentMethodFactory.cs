using System;
using Pridavex.GarneMex.API.Model;

internal sealed partial class PaymentMethodFactory
{
  internal PaymentMethod CreatePaymentMethod(GameItem gameItem, IJsonValue paymentProviderElement)
  {
    //Null check 1:
    if (gameItem == null)
    {
      throw new ArgumentNullException(StringTable.Get(-1558465114));
    }

    //Null check 2:
    if (paymentProviderElement == null)
    {
      throw new ArgumentNullException(StringTable.Get(-1558450095));
    }

    //Null check 3:
    if (!paymentProviderElement.Contains(StringTable.Get(-1558470095)))
    {
      throw new InvalidOperationException(StringTable.Get(-1558450007));
    }

    string providerName = paymentProviderElement[StringTable.Get(-1558470095)].StringValue;
    PaymentProviderFactory paymentProviderFactory = this.GetProviderFactory(providerName);

    if (paymentProviderFactory == null)
    {
      Log.Debug(StringTable.Get(-1558450026) + providerName + StringTable.Get(-1558474126));
      return null;
    }

    //Create the provider
    PaymentProvider paymentProvider = paymentProviderFactory.CreateProvider(paymentProviderElement);
    if (paymentProvider == null)
    {
      return null;
    }

    //Finish.
    return new PaymentMethod(paymentProvider, paymentProviderElement);
  }
}
