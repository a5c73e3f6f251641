using System;

/// <summary>
/// Passed to a payment request's callback with the payment result read from the reply. The
/// callback accepts the result with Accept(); a result left unaccepted fails the request.
/// </summary>
internal sealed class PaymentEventArgs : EventArgs
{
	private readonly IUserSession mPaymentResult;
	private bool mAccepted;

	public PaymentEventArgs(PaymentRequest request, IUserSession paymentResult)
	{
		mPaymentResult = paymentResult;
	}

	public IUserSession GetPaymentResult()
	{
		return mPaymentResult;
	}

	public bool IsAccepted()
	{
		return mAccepted;
	}

	public void Accept()
	{
		mAccepted = true;
	}
}
