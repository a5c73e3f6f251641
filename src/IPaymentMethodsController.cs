using System;
using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Loads the payment methods, with their prices, through which a game item can be bought.
	/// </summary>
	public interface IPaymentMethodsController : IRequestController, IRequestListController
	{
#region events

		/// <summary>
		/// Raised when a LoadPaymentMethods request succeeds, after PaymentMethods has been set.
		/// </summary>
		event EventHandler<RequestControllerEventArgs<IPaymentMethodsController>> PaymentMethodsLoaded;

#endregion

#region properties

		/// <summary>
		/// Gets the payment methods loaded by the last request; methods without prices are left out.
		/// </summary>
		PaymentMethod[] PaymentMethods
		{
			get;
		}

#endregion

#region methods

		/// <summary>
		/// Loads the payment methods for the game item.
		/// </summary>
		void LoadPaymentMethods(GameItem gameItem);

#endregion
	}
}
