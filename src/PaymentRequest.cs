/*
 * Base for payment calls within one game. Subclasses supply the method, path and body. This class
 * turns the reply into a payment result, lets an optional callback veto success, then raises and
 * drops the completion handlers. On error replies it still records a result before the base error
 * handling runs, so GetPaymentResult is filled on both paths.
 */
using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

abstract class PaymentRequest : RequestBase
{
	private event EventHandler<PaymentEventArgs> CompletedHandlers;
	private IUserSession mPaymentInfo;
	/// <summary>
	/// Null until a reply arrives; it is built from the sent payment info plus the reply body.
	/// </summary>
	private IUserSession mPaymentResult;
	private Game mGame;
	private EventHandler<PaymentEventArgs> mCallback;

	/// <summary>
	/// The user is passed through unchecked here. The game must be non-null and have an ID, and
	/// paymentInfo must be non-null; the callback may be null.
	/// </summary>
	public PaymentRequest(Game game, User user, IUserSession paymentInfo, EventHandler<PaymentEventArgs> callback, IGameConnection connection) : base(user, connection)
	{
		if (game == null)
			throw new ArgumentNullException("game");

		if (!game.HasId())
			throw new ArgumentOutOfRangeException("game");

		if (paymentInfo == null)
			throw new ArgumentNullException(StringTable.Get(-1558467185));

		SetGame(game);
		SetPaymentInfo(paymentInfo);
		SetCallback(callback);
	}

	public void AddCompletedHandler(EventHandler<PaymentEventArgs> handler)
	{
		CompletedHandlers += handler;
	}

	public void RemoveCompletedHandler(EventHandler<PaymentEventArgs> handler)
	{
		CompletedHandlers -= handler;
	}

	public IUserSession GetPaymentInfo()
	{
		return mPaymentInfo;
	}

	private void SetPaymentInfo(IUserSession paymentInfo)
	{
		mPaymentInfo = paymentInfo;
	}

	public IUserSession GetPaymentResult()
	{
		return mPaymentResult;
	}

	private void SetPaymentResult(IUserSession paymentResult)
	{
		mPaymentResult = paymentResult;
	}

	public Game GetGame()
	{
		return mGame;
	}

	private void SetGame(Game game)
	{
		mGame = game;
	}

	public EventHandler<PaymentEventArgs> GetCallback()
	{
		return mCallback;
	}

	private void SetCallback(EventHandler<PaymentEventArgs> callback)
	{
		mCallback = callback;
	}

	protected override void HandleResponse(IResponse response)
	{
		RequestState state = RequestState.FinishedWithSuccess;
		// The reply's entry under this key is combined with the sent payment info to form the
		// result.
		SetPaymentResult(new IUserSession(GetPaymentInfo(), response.GetBody()[StringTable.Get(-1558467185)]));
		PaymentEventArgs args = new PaymentEventArgs(this, GetPaymentResult());
		if (GetCallback() != null)
		{
			GetCallback()(this, args);
			// A callback that does not accept turns a successful reply into a failure.
			if (!args.IsAccepted())
			{
				SetError(new PridavexError(StringTable.Get(-1558447299), StatusCode.InvalidPaymentCredential, ErrorCode.PaymentBookGeneralError));
				state = RequestState.FinishedWithFailure;
			}
		}
		// Completed handlers are raised for every reply, then cleared before the state changes so
		// none are kept or raised again after completion.
		EventDispatch.Raise<PaymentEventArgs>(CompletedHandlers, this, args);
		CompletedHandlers = null;
		SetState(state);
	}

	/// <summary>
	/// Records the result from the error reply before delegating, so callers can inspect it even
	/// after a failure.
	/// </summary>
	protected override RequestStepResult HandleResponseWithError(IResponse response, ref ServerError error)
	{
		SetPaymentResult(new IUserSession(GetPaymentInfo(), response.GetBody()[StringTable.Get(-1558467185)]));
		return base.HandleResponseWithError(response, ref error);
	}
}
