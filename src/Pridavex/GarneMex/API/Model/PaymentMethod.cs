using System;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>PaymentMethod</summary>
public sealed class PaymentMethod : Entity
{
private PaymentProvider _paymentProvider;
private Money[] _prices;

/// <summary>PaymentMethod.PaymentMethod</summary>
/// <param name="paymentProvider">A Pridavex.GarneMex.API.Model.PaymentProvider value</param>
/// <param name="data">An IJsonValue value</param>
internal PaymentMethod(PaymentProvider paymentProvider, IJsonValue data) : base(paymentProvider != null ? paymentProvider.ID : null, data)
{
if (paymentProvider == null)
{
throw new ArgumentNullException("aPaymentProvider");
}

this.SetPaymentProvider(paymentProvider);
}

/// <summary>Gets PaymentProvider value.</summary>
public PaymentProvider PaymentProvider
{
get
{
return this._paymentProvider;
}
}

/// <summary>PaymentMethod.PaymentProvider</summary>
/// <param name="paymentProvider">A Pridavex.GarneMex.API.Model.PaymentProvider value</param>
private void SetPaymentProvider(PaymentProvider paymentProvider)
{
this._paymentProvider = paymentProvider;
}

/// <summary>Gets Prices value.</summary>
public Money[] Prices
{
get
{
return this._prices;
}
}

/// <summary>PaymentMethod.Prices</summary>
/// <param name="prices">A Money[] value</param>
private void SetPrices(Money[] prices)
{
this._prices = prices;
}

/// <summary>PaymentMethod.LoadFrom</summary>
/// <param name="data">An IJsonValue value</param>
internal override void LoadFrom(IJsonValue data)
{
// A missing prices key leaves an empty array, so Prices is never null after loading.
IJsonValue prices = data["prices", (IJsonValue)null];
if (prices != null)
{
Price[] loadedPrices = new Price[prices.Length];
for (int i = 0; i < prices.Length; i++)
{
// Each entry must carry an amount; only that field is read.
loadedPrices[i] = new Price(prices[i]["amount"]);
}

this.SetPrices(loadedPrices);
}
else
{
this.SetPrices(new Price[0]);
}
}

/// <summary>PaymentMethod.SaveTo</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
internal override void SaveTo(IJsonWriter writer)
{
// A payment method is referenced by its provider, whose id it shares.
this.PaymentProvider.SaveTo(writer);
}

/// <summary>PaymentMethod.SaveAll</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
internal override void SaveAll(IJsonWriter writer)
{
using (writer.BeginObject())
{
// Provider fields are written inside this method's object, next to prices, not as a nested object.
this.PaymentProvider.SaveAll(writer);
using (writer.BeginArray("prices"))
{
foreach (Money price in this.Prices)
{
using (writer.BeginObject())
{
writer.WritePropertyName("amount");
price.WriteTo(writer);
}
}
}
}
}

/// <summary>PaymentMethod.GetController</summary>
/// <param name="client">A Pridavex.GarneMex.API.Model.PridavexClient value</param>
internal IPaymentProviderController GetController(PridavexClient client)
{
return this.PaymentProvider.CreateController(client, this);
}
}
}
