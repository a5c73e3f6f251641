/*
 * Keeps the methods from the latest load. LoadPaymentMethods starts a GameItemRequest through the
 * base's StartRequest, and the base then passes a request to HandleRequestResult. When that
 * request is a GameItemRequest, its items become PaymentMethods and PaymentMethodsLoaded is
 * raised. Any other request, null included, clears the array.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Loads the payment methods of a game item (GameItemRequest). A method is then turned into a
/// payment provider controller by PridavexClient.CreatePaymentProviderController.
/// </summary>
internal sealed class PaymentMethodsController : AuthControllerBase, IPaymentMethodsController
{
	private EventHandler<RequestControllerEventArgs<IPaymentMethodsController>> paymentMethodsLoaded;

	private PaymentMethod[] paymentMethods;

	public PaymentMethodsController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<IPaymentMethodsController>> PaymentMethodsLoaded
	{
		add
		{
			lock (this)
			{
				this.paymentMethodsLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.paymentMethodsLoaded -= value;
			}
		}
	}

	public PaymentMethod[] PaymentMethods
	{
		get
		{
			return this.paymentMethods;
		}
	}

	public void LoadPaymentMethods(GameItem gameItem)
	{
		if (gameItem == null)
		{
			throw new ArgumentNullException("gameItem");
		}

		this.StartRequest(new GameItemRequest(gameItem, this.Session.User, this.Session.Device, null, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		GameItemRequest itemRequest = request as GameItemRequest;
		if (itemRequest != null)
		{
			// ToArray<PaymentMethod> converts the request's items into the array that the
			// PaymentMethods getter returns.
			this.paymentMethods = ToArray<PaymentMethod>(itemRequest.GetItems());
			this.RaiseEvent(this.paymentMethodsLoaded);
			return;
		}

		// No event is raised here, and clearing stops PaymentMethods from still reporting an
		// earlier item's methods.
		this.paymentMethods = null;
	}
}
