using System;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>PriceTier</summary>
public sealed class PriceTier : Entity
{
private bool _isFree;
private string _name;
private string _description;
private Money[] _minimumPrices;

/// <summary>PriceTier.PriceTier</summary>
/// <param name="data">An IJsonValue value</param>
internal PriceTier(IJsonValue data) : base(data)
{
}

/// <summary>Gets IsFree value.</summary>
public bool IsFree
{
get
{
return this._isFree;
}
}

/// <summary>PriceTier.IsFree</summary>
/// <param name="isFree">A System.Boolean value</param>
private void SetIsFree(bool isFree)
{
this._isFree = isFree;
}

/// <summary>Gets Name value.</summary>
public string Name
{
get
{
return this._name;
}
}

/// <summary>PriceTier.Name</summary>
/// <param name="name">A System.String value</param>
private void SetName(string name)
{
this._name = name;
}

/// <summary>Gets Description value.</summary>
public string Description
{
get
{
return this._description;
}
}

/// <summary>PriceTier.Description</summary>
/// <param name="description">A System.String value</param>
private void SetDescription(string description)
{
this._description = description;
}

/// <summary>Gets MinimumPrices value.</summary>
public Money[] MinimumPrices
{
get
{
return this._minimumPrices;
}
}

/// <summary>PriceTier.MinimumPrices</summary>
/// <param name="minimumPrices">A Money[] value</param>
private void SetMinimumPrices(Money[] minimumPrices)
{
this._minimumPrices = minimumPrices;
}

/// <summary>PriceTier.LoadFrom</summary>
/// <param name="data">An IJsonValue value</param>
internal override void LoadFrom(IJsonValue data)
{
// name and description default to null and is_free defaults to false when absent.
this.SetName(data["name", (string)null].StringValue);
this.SetDescription(data["description", (string)null].StringValue);
this.SetIsFree(data["is_free", false].BooleanValue);
// A missing or non-array minimum_prices gives an empty array, so MinimumPrices is never null after
// loading.
IJsonValue prices = data["minimum_prices", (IJsonValue)null];
if (prices != null && prices.ArrayItems != null)
{
// The array size comes from Count and is filled from ArrayItems, so both must agree on the number
// of entries.
Price[] minimumPrices = new Price[prices.Count];
int i = 0;
foreach (IJsonValue item in prices.ArrayItems)
{
minimumPrices[i++] = new Price(item["amount"]);
}

this.SetMinimumPrices(minimumPrices);
}
else
{
this.SetMinimumPrices(new Money[0]);
}
}

/// <summary>PriceTier.SaveTo</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
internal override void SaveTo(IJsonWriter writer)
{
}
}
}
