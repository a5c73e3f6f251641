using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>PaymentProvider</summary>
public abstract class PaymentProvider : Entity
{
private string _kind;
private string _name;
private string _imageUrl;
private Dictionary<string,Object> _attachedData;
private string _providerName;

/// <summary>PaymentProvider.CreateController</summary>
/// <param name="client">A Pridavex.GarneMex.API.Model.PridavexClient value</param>
/// <param name="paymentMethod">A Pridavex.GarneMex.API.Model.PaymentMethod value</param>
internal abstract IPaymentProviderController CreateController(PridavexClient client, PaymentMethod paymentMethod);

/// <summary>PaymentProvider.PaymentProvider</summary>
/// <param name="data">An IJsonValue value</param>
/// <param name="factory">A PaymentProviderFactory value</param>
internal PaymentProvider(IJsonValue data, PaymentProviderFactory factory) : base(data)
{
if (factory == null)
{
throw new ArgumentNullException("aRequestController");
}

this._providerName = factory.GetProviderName();
this.ConfigureFrom(factory);
}

/// <summary>Name of the provider factory that built this provider.</summary>
internal string GetProviderName()
{
return this._providerName;
}

/// <summary>Gets Kind value.</summary>
public string Kind
{
get
{
return this._kind;
}
}

/// <summary>PaymentProvider.Kind</summary>
/// <param name="kind">A System.String value</param>
private void SetKind(string kind)
{
this._kind = kind;
}

/// <summary>Gets Name value.</summary>
public string Name
{
get
{
return this._name;
}
}

/// <summary>PaymentProvider.Name</summary>
/// <param name="name">A System.String value</param>
private void SetName(string name)
{
this._name = name;
}

/// <summary>Gets ImageURL value.</summary>
public string ImageURL
{
get
{
return this._imageUrl;
}
}

/// <summary>PaymentProvider.ImageURL</summary>
/// <param name="imageUrl">A System.String value</param>
private void SetImageUrl(string imageUrl)
{
this._imageUrl = imageUrl;
}

/// <summary>Gets AttachedData value.</summary>
protected Dictionary<string,Object> AttachedData
{
get
{
return this._attachedData;
}
}

/// <summary>PaymentProvider.AttachedData</summary>
/// <param name="attachedData">A System.Collections.Generic.Dictionary`2[[System.String],[System.Object]] value</param>
private void SetAttachedData(Dictionary<string,Object> attachedData)
{
this._attachedData = attachedData;
}

/// <summary>PaymentProvider.LoadFrom</summary>
/// <param name="data">An IJsonValue value</param>
internal override void LoadFrom(IJsonValue data)
{
// kind, name and image_url are read without defaults, unlike attached_data, which is optional.
this.SetKind(data["kind"].StringValue);
this.SetName(data["name"].StringValue);
this.SetImageUrl(data["image_url"].StringValue);
IJsonValue attachedData = data["attached_data", (IJsonValue)null];
// Subclasses see ReadExtra only when attached_data is present and non-empty; otherwise
// AttachedData keeps its earlier value.
if (attachedData != null && attachedData.Count > 0)
{
this.SetAttachedData((Dictionary<string,Object>)attachedData.ObjectValue);
this.ReadExtra(attachedData);
}
}

/// <summary>PaymentProvider.ReadExtra</summary>
/// <param name="attachedData">An IJsonValue value</param>
internal virtual void ReadExtra(IJsonValue attachedData)
{
}

/// <summary>PaymentProvider.ConfigureFrom</summary>
/// <param name="factory">A PaymentProviderFactory value</param>
internal virtual void ConfigureFrom(PaymentProviderFactory factory)
{
}

/// <summary>PaymentProvider.SaveTo</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
internal override void SaveTo(IJsonWriter writer)
{
// A reference to the provider: its id and the provider name.
using (writer.BeginObject())
{
writer.WriteProperty("id", this.ID);
writer.WriteProperty(StringTable.Get(-1558470095), this.GetProviderName());
}
}

/// <summary>PaymentProvider.SaveAll</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
internal override void SaveAll(IJsonWriter writer)
{
// The id and the provider name are written too, so PaymentMethodFactory can rebuild the provider
// from the stored record.
writer.WriteProperty("id", this.ID);
writer.WriteProperty(StringTable.Get(-1558470095), this.GetProviderName());
writer.WriteProperty("kind", this.Kind);
writer.WriteProperty("name", this.Name);
writer.WriteProperty("image_url", this.ImageURL);
// attached_data is written only when it was loaded, which keeps a round trip from adding an empty
// object.
if (this.AttachedData != null)
{
writer.WritePropertyName("attached_data");
writer.WriteValue(this.AttachedData);
}
}
}
}
