using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Payment provider whose payments are made on the provider's page in a browser. The page and the
/// address the page returns to when the user is done come from the provider's attached data
/// ("url", "return_url"). A provider without a page still buys through the server, without the
/// browser step.
/// </summary>
internal sealed class BrowserPaymentProvider : PaymentProvider
{
	/// <summary>
	/// Provider name under which the session's PaymentMethodFactory builds this provider.
	/// </summary>
	internal const string ProviderName = "browser";

	private string pageUrl;
	private string returnUrl;

	/// <summary>
	/// Public, since PaymentProviderFactory builds the provider through Activator.
	/// </summary>
	public BrowserPaymentProvider(IJsonValue data, PaymentProviderFactory factory) : base(data, factory)
	{
	}

	internal string GetPageUrl()
	{
		return this.pageUrl;
	}

	internal string GetReturnUrl()
	{
		return this.returnUrl;
	}

	internal override void ReadExtra(IJsonValue attachedData)
	{
		this.pageUrl = attachedData["url", (string)null].StringValue;
		this.returnUrl = attachedData["return_url", (string)null].StringValue;
	}

	internal override IPaymentProviderController CreateController(PridavexClient client, PaymentMethod paymentMethod)
	{
		return new PaymentProviderController(client, paymentMethod, this);
	}
}
