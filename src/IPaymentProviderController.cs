using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Buys a game item through the payment method it was created for
	/// (PridavexClient.CreatePaymentProviderController). The payment is recorded in
	/// PridavexClient.PaymentList with the state the server reports.
	/// </summary>
	public interface IPaymentProviderController : IRequestController
	{
#region events

		/// <summary>
		/// Raised when the provider's page should be shown to the user (ShouldAppear) and when it
		/// should be hidden again (ShouldDisappear).
		/// </summary>
		event EventHandler<PaymentBrowserEventArgs> PaymentBrowserPresenter;

		/// <summary>
		/// Raised when the server has answered a purchase, after the payment has been recorded in
		/// PridavexClient.PaymentList (still pending until the server reports it paid).
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IPaymentProviderController>> PaymentSubmitted;

#endregion

#region properties

		/// <summary>
		/// Gets the payment method the controller pays with.
		/// </summary>
		PaymentMethod PaymentMethod
		{
			get;
		}

		/// <summary>
		/// Gets the browser the game shows on PaymentBrowserPresenter, or sets it before Purchase.
		/// </summary>
		IWebBrowser WebBrowser
		{
			get;
			set;
		}

#endregion

#region methods

		/// <summary>
		/// Buys the given item with the payment method at its first price.
		/// </summary>
		void Purchase(GameItem gameItem);

#endregion
	}
}
