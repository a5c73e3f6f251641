using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

internal sealed partial class PaymentMethodFactory
{
  private readonly object providerFactoriesLock = new object();
  /// <summary>
  /// Provider names are matched case-insensitively.
  /// </summary>
  private readonly Dictionary<string, PaymentProviderFactory> providerFactories = new Dictionary<string, PaymentProviderFactory>(StringComparer.OrdinalIgnoreCase);

  /// <summary>
  /// Browser payments are built as BrowserPaymentProvider; every other provider name is listed
  /// without a controller.
  /// </summary>
  internal PaymentMethodFactory()
  {
    // Registered first, so a later AddProviderFactory with the same name replaces it.
    this.AddProviderFactory(new PaymentProviderFactory(BrowserPaymentProvider.ProviderName, typeof(BrowserPaymentProvider), true));
  }

  /// <summary>
  /// Registers the factory for the providers of its name; a later registration for the same name
  /// replaces the earlier one.
  /// </summary>
  internal void AddProviderFactory(PaymentProviderFactory factory)
  {
    if (factory == null)
    {
      throw new ArgumentNullException("factory");
    }
    lock (this.providerFactoriesLock)
    {
      this.providerFactories[factory.GetProviderName()] = factory;
    }
  }

  /// <summary>
  /// The registered factory for the provider name. A name seen for the first time gets a factory
  /// of its own that builds the provider without a controller (NullPaymentProvider), so its
  /// payment methods are still listed.
  /// </summary>
  internal PaymentProviderFactory GetProviderFactory(string providerName)
  {
    if (string.IsNullOrEmpty(providerName))
    {
      // A null or empty name has no factory. CreatePaymentMethod then logs and returns null.
      return null;
    }
    lock (this.providerFactoriesLock)
    {
      PaymentProviderFactory factory;
      if (!this.providerFactories.TryGetValue(providerName, out factory))
      {
        // Every new name is remembered, so later calls get the same factory.
        factory = new PaymentProviderFactory(providerName, null, true);
        this.providerFactories.Add(providerName, factory);
      }
      return factory;
    }
  }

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

    //The provider name is required:
    if (!paymentProviderElement.Contains(StringTable.Get(-1558470095)))
    {
      throw new InvalidOperationException(StringTable.Get(-1558450007));
    }

    string providerName = paymentProviderElement[StringTable.Get(-1558470095)].StringValue;
    PaymentProviderFactory paymentProviderFactory = this.GetProviderFactory(providerName);

    if (paymentProviderFactory == null)
    {
      Log.WriteDebug(StringTable.Get(-1558450026) + providerName + StringTable.Get(-1558474126));
      return null;
    }

    //Create the provider
    PaymentProvider paymentProvider = paymentProviderFactory.CreateProvider(paymentProviderElement);
    // Null when the factory has no default provider, or when its type's instance is not a
    // PaymentProvider.
    if (paymentProvider == null)
    {
      return null;
    }

    //Finish.
    return new PaymentMethod(paymentProvider, paymentProviderElement);
  }
}
