using System;
using Pridavex.GarneMex.API.Model;

internal sealed partial class PaymentProviderFactory
{
  internal PaymentProvider CreateProvider(IJsonValue element)
  {
    if (!this.HasDefaultProvider())
    {
      Log.Info(StringTable.Get(-1558449954));
      return null;
    }
    if (this.GetProviderType() != null)
    {
      Type type = this.GetProviderType();
      object[] args = new object[] { element, this };
      return Activator.CreateInstance(type, args) as PaymentProvider;
    }
    return new NullPaymentProvider(element, this);
  }
}
