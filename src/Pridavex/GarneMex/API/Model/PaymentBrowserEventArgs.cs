using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Provides data information when the user wants to rate an in-game purchase of coins.
    /// </summary>
    /// <seealso cref="PaymentProviderControllerEventHandler"/>
    public sealed class PaymentBrowserEventArgs : EventArgs
    {
        #region Initializers

        /// <summary>
        /// Status is not checked. Only a null controller is rejected.
        /// </summary>
        internal PaymentBrowserEventArgs(IPaymentProviderController ppc, BrowserStatus status)
        {
            if (ppc == null)
            {
                throw new ArgumentNullException("ppc");
            }
            Controller = ppc;
            Status = status;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="IPaymentProviderController"/> delegating the transaction of coins.
        /// </summary>
        public IPaymentProviderController Controller { get; private set; }

        /// <summary>
        /// Gets a <see cref="BrowserStatus"/> indicating the status of an in-game purchase of coins in a <see cref="PridavexClient.PaymentBrowserPresenter"/> event.
        /// </summary>
        public BrowserStatus Status { get; private set; }

        #endregion
    }
}
