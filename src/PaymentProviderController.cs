using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Buys game items through one payment method of a BrowserPaymentProvider. Purchase sends the
/// payment to the server (BuyItemRequest) and records the server's answer in the client's payment
/// list. When the provider has a page and the game set a WebBrowser, the page is shown for the
/// payment; once the browser reaches the provider's return address the browser is hidden and the
/// payment's state is asked from the server again (ConfirmPurchaseRequest) and recorded. The state
/// is always the server's: the controller never marks a payment paid.
/// </summary>
internal sealed class PaymentProviderController : AuthControllerBase, IPaymentProviderController
{
	private readonly PaymentMethod paymentMethod;

	private readonly BrowserPaymentProvider provider;

	private IWebBrowser webBrowser;

	private IWebBrowser shownBrowser;

	private IUserSession payment;

	private PaymentRequest currentRequest;

	private EventHandler<PaymentBrowserEventArgs> paymentBrowserPresenter;

	private EventHandler<RequestControllerEventArgs<IPaymentProviderController>> paymentSubmitted;

	internal PaymentProviderController(PridavexClient client, PaymentMethod paymentMethod, BrowserPaymentProvider provider) : base(client)
	{
		if (paymentMethod == null)
		{
			throw new ArgumentNullException("paymentMethod");
		}
		if (provider == null)
		{
			throw new ArgumentNullException("provider");
		}
		this.paymentMethod = paymentMethod;
		this.provider = provider;
	}

	public event EventHandler<PaymentBrowserEventArgs> PaymentBrowserPresenter
	{
		add
		{
			lock (this)
			{
				this.paymentBrowserPresenter += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.paymentBrowserPresenter -= value;
			}
		}
	}

	public event EventHandler<RequestControllerEventArgs<IPaymentProviderController>> PaymentSubmitted
	{
		add
		{
			lock (this)
			{
				this.paymentSubmitted += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.paymentSubmitted -= value;
			}
		}
	}

	public PaymentMethod PaymentMethod
	{
		get
		{
			return this.paymentMethod;
		}
	}

	public IWebBrowser WebBrowser
	{
		get
		{
			return this.webBrowser;
		}
		set
		{
			this.webBrowser = value;
		}
	}

	/// <summary>
	/// Buys the item at the payment method's first price.
	/// </summary>
	public void Purchase(GameItem gameItem)
	{
		if (gameItem == null)
		{
			throw new ArgumentNullException("gameItem");
		}
		Money[] prices = this.paymentMethod.Prices;
		if (prices == null || prices.Length == 0)
		{
			throw new InvalidOperationException("the payment method has no price");
		}
		IUserSession paymentInfo = new IUserSession(gameItem, this.paymentMethod, prices[0]);
		BuyItemRequest request = new BuyItemRequest(this.Client.Game, this.Session.User, paymentInfo, new EventHandler<PaymentEventArgs>(this.OnPaymentReceived), this.Client.GameConnection);
		this.currentRequest = request;
		this.StartRequest(request);
	}

	/// <summary>
	/// The answer is accepted only when the server gave the payment an id, since only such a
	/// payment can be tracked in the payment list and confirmed later.
	/// </summary>
	private void OnPaymentReceived(object sender, PaymentEventArgs args)
	{
		IUserSession result = args.GetPaymentResult();
		if (result != null && result.HasId())
		{
			args.Accept();
		}
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		if (request == null)
		{
			// A payment the server answered with an error (for example a failed one) is still
			// recorded with the state the server gave it.
			PaymentRequest failedRequest = this.currentRequest;
			this.currentRequest = null;
			if (failedRequest != null && failedRequest.GetPaymentResult() != null && failedRequest.GetPaymentResult().HasId())
			{
				this.payment = failedRequest.GetPaymentResult();
				this.Client.AddPayment(this.payment);
			}
			this.HideBrowser();
			return;
		}
		this.currentRequest = null;
		PaymentRequest paymentRequest = request as PaymentRequest;
		if (paymentRequest == null || paymentRequest.GetPaymentResult() == null)
		{
			return;
		}
		this.payment = paymentRequest.GetPaymentResult();
		this.Client.AddPayment(this.payment);
		PaymentState state = this.payment.GetState();
		if (request is BuyItemRequest && (state == PaymentState.Created || state == PaymentState.Pending) && this.ShowBrowser(this.payment))
		{
			return;
		}
		this.RaiseEvent<IPaymentProviderController>(this.paymentSubmitted);
	}

	/// <summary>
	/// Shows the provider's page for the payment; false when there is no page or no browser.
	/// </summary>
	private bool ShowBrowser(IUserSession paymentInfo)
	{
		IWebBrowser browser = this.WebBrowser;
		string page = this.provider.GetPageUrl();
		if (browser == null || string.IsNullOrEmpty(page) || string.IsNullOrEmpty(this.provider.GetReturnUrl()))
		{
			return false;
		}
		this.shownBrowser = browser;
		browser.Navigated += new EventHandler<WebBrowserEventArgs>(this.OnNavigated);
		this.RaiseEvent(this.paymentBrowserPresenter, new PaymentBrowserEventArgs(this, BrowserStatus.ShouldAppear));
		string separator = page.IndexOf('?') < 0 ? "?" : "&";
		browser.NavigateTo(page + separator + "id=" + Uri.EscapeDataString(paymentInfo.ID));
		return true;
	}

	private void HideBrowser()
	{
		IWebBrowser browser = this.shownBrowser;
		if (browser == null)
		{
			return;
		}
		this.shownBrowser = null;
		browser.Navigated -= new EventHandler<WebBrowserEventArgs>(this.OnNavigated);
		this.RaiseEvent(this.paymentBrowserPresenter, new PaymentBrowserEventArgs(this, BrowserStatus.ShouldDisappear));
	}

	/// <summary>
	/// When the provider's page hands the browser back to the return address, the payment's state
	/// is asked from the server.
	/// </summary>
	private void OnNavigated(object sender, WebBrowserEventArgs args)
	{
		if (args == null || args.Url == null || sender != this.shownBrowser)
		{
			return;
		}
		if (!args.Url.ToString().StartsWith(this.provider.GetReturnUrl(), StringComparison.OrdinalIgnoreCase))
		{
			return;
		}
		this.HideBrowser();
		ConfirmPurchaseRequest request = new ConfirmPurchaseRequest(this.Client.Game, this.Session.User, this.payment, this.Client.GameConnection);
		this.currentRequest = request;
		this.StartRequest(request);
	}
}
