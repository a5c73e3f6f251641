using System;
using Pridavex.GarneMex.API.Model;

internal sealed partial class PaymentProviderFactory
{
  private readonly string providerName;
  private readonly Type providerType;
  private readonly bool hasDefaultProvider;

  /// <summary>
  /// Factory for the providers of one name. Without a provider type the provider is built as a
  /// NullPaymentProvider, which offers no controller; a factory without a default provider builds
  /// none.
  /// </summary>
  internal PaymentProviderFactory(string providerName, Type providerType, bool hasDefaultProvider)
  {
    if (string.IsNullOrEmpty(providerName))
    {
      throw new ArgumentNullException("providerName");
    }
    // Checked here so a non-provider type is refused at registration.
    if (providerType != null && !typeof(PaymentProvider).IsAssignableFrom(providerType))
    {
      throw new ArgumentOutOfRangeException("providerType");
    }
    this.providerName = providerName;
    this.providerType = providerType;
    this.hasDefaultProvider = hasDefaultProvider;
  }

  internal string GetProviderName()
  {
    return this.providerName;
  }

  internal bool HasDefaultProvider()
  {
    return this.hasDefaultProvider;
  }

  internal Type GetProviderType()
  {
    return this.providerType;
  }

  internal PaymentProvider CreateProvider(IJsonValue element)
  {
    if (!this.HasDefaultProvider())
    {
      Log.WriteInfo(StringTable.Get(-1558449954));
      return null;
    }
    if (this.GetProviderType() != null)
    {
      Type type = this.GetProviderType();
      object[] args = new object[] { element, this };
      // The type needs a constructor taking the element and this factory. Otherwise Activator
      // throws MissingMethodException.
      return Activator.CreateInstance(type, args) as PaymentProvider;
    }
    return new NullPaymentProvider(element, this);
  }
}
