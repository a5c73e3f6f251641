/*
 * Drives purchases end to end. Payment methods are loaded for an item, a provider controller is
 * created for one method, and Purchase runs until PaymentSubmitted. When the provider answers with
 * a redirect, Browser fetches the page on a worker task, raises Navigated, and hands the payment
 * id to the test's callback, which marks the payment paid or declined on the server. It then
 * follows the redirect. Payment state lives in the client's PaymentList and is checked again from
 * a second client over the same storage. A paid coin pack shows up as a balance change after
 * re-authentication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Xunit;

public class PaymentTests
{
	/// <summary>
	/// The game's browser: loads each page from the stand-in and follows its redirect, reporting
	/// each address as navigated. On the provider's page the person paying may act (onPage gets
	/// the payment id), as a test's own call.
	/// </summary>
	private sealed class Browser : IWebBrowser
	{
		/// <summary>
		/// Called once for each redirecting page, with the payment id; may be null when a test only
		/// lets the browser navigate.
		/// </summary>
		private readonly Action<string> onPage;

		public Browser(Action<string> onPage)
		{
			this.onPage = onPage;
		}

		public event EventHandler<WebBrowserEventArgs> Navigated;

		/// <summary>
		/// There is no real browser control behind this object, so null is returned.
		/// </summary>
		public object Object => null;

		public void NavigateTo(string url)
		{
			// Runs on a worker task so NavigateTo returns at once; Navigated is raised from that
			// task.
			Task.Run(() => Visit(url));
		}

		private void Visit(string url)
		{
			// Redirects are not followed automatically, so each hop is reported on its own and the
			// payment callback runs before the redirect target is fetched.
			using (HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
			{
				HttpResponseMessage reply = http.GetAsync(url).Result;
				Navigated?.Invoke(this, new WebBrowserEventArgs(this, new Uri(url), null));
				if (reply.Headers.Location != null)
				{
					// Everything after the first "id=" in the address is taken as the payment id
					// and unescaped, e.g. "...?id=p%2D1" gives "p-1"; this needs id to be the last
					// parameter.
					onPage?.Invoke(Uri.UnescapeDataString(url.Substring(url.IndexOf("id=", StringComparison.Ordinal) + 3)));
					// Recurses until a reply carries no Location header.
					Visit(reply.Headers.Location.ToString());
				}
			}
		}
	}

	private static PaymentMethod[] Methods(PridavexClient client, GameItem item)
	{
		IPaymentMethodsController controller = client.CreatePaymentMethodsController();
		StandIn.Run(controller, set => controller.PaymentMethodsLoaded += (s, e) => set(), () => controller.LoadPaymentMethods(item));
		Assert.Null(controller.Error);
		return controller.PaymentMethods;
	}

	/// <summary>Buys the item by the method, through the browser when the provider has a page.</summary>
	private static IPaymentProviderController Purchase(PridavexClient client, GameItem item, string methodId, Browser browser, List<BrowserStatus> shown = null)
	{
		// Single throws if the item does not offer this method id; the provider controller is
		// bound to the chosen method.
		IPaymentProviderController controller = client.CreatePaymentProviderController(Methods(client, item).Single(method => method.ID == methodId));
		controller.WebBrowser = browser;
		// Records each presenter status in order so a test can check that the page was shown and
		// then hidden; nothing is recorded when shown is null.
		controller.PaymentBrowserPresenter += (s, e) => shown?.Add(e.Status);
		StandIn.Run(controller, set => controller.PaymentSubmitted += (s, e) => set(), () => controller.Purchase(item));
		return controller;
	}

	/// <summary>
	/// The CoinPacks list is expected to hold exactly one pack; Single fails the test otherwise.
	/// </summary>
	private static GameItem CoinPack(PridavexClient client)
	{
		return GameTests.Items(client, GameItemsList.CoinPacks, new string[0], TagSearchOperator.RequiresAll).GameItems.Single();
	}

	[Fact]
	public void PaymentMethodsWithPricesForAnItem()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = GameTests.Authenticated())
		{
			PaymentMethod[] methods = Methods(client, GameTests.Item(client, "sword"));
			// Methods come in server order, and wallet lists its prices in two currencies, USD
			// first.
			Assert.Equal(new[] { "card", "wallet", "sms" }, methods.Select(method => method.ID));
			PaymentMethod wallet = methods[1];
			Assert.Equal("wallet", wallet.PaymentProvider.Kind);
			Assert.Equal(new[] { 1.2, 1.1 }, wallet.Prices.Select(price => price.Value));
			Assert.Equal(new[] { "USD", "EUR" }, wallet.Prices.Select(price => price.Currency));
		}
	}

	[Fact]
	public void UnpaidPurchaseStaysPendingAlsoForASecondClient()
	{
		using (StandIn standIn = new StandIn())
		{
			string paymentId;
			using (PridavexClient client = GameTests.Authenticated())
			{
				GameItem sword = GameTests.Item(client, "sword");
				// With no browser nobody acts on the provider's page, so the purchase is submitted
				// without error but stays pending and the item stays unowned.
				Assert.Null(Purchase(client, sword, "wallet", null).Error);
				paymentId = Assert.Single(client.PaymentList.GetPendingPayments()).ID;
				Assert.Equal(PaymentState.Pending, client.PaymentList.GetPendingPayments()[0].GetState());
				Assert.Equal(ErrorCode.GameItemNotPurchased, GameTests.Verify(client, sword).Error.ErrorCode);
			}
			using (PridavexClient second = StandIn.Client())
			{
				// The second client is not authenticated, so the pending payment it lists was read
				// from storage.
				Assert.Equal(paymentId, Assert.Single(second.PaymentList.GetPendingPayments()).ID);
				Assert.False(second.PaymentList.HasFailedPayments);
			}
		}
	}

	[Fact]
	public void PurchasePaidOnTheProvidersPageCompletesAndTheItemIsOwned()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = GameTests.Authenticated())
		{
			GameItem sword = GameTests.Item(client, "sword");
			List<BrowserStatus> shown = new List<BrowserStatus>();
			bool pendingWhenPaid = false;
			Browser browser = new Browser(id =>
			{
				// This runs when the provider's page is reached, so it captures whether the
				// payment was already pending before the server is told it is paid.
				pendingWhenPaid = client.PaymentList.GetPendingPayments().Any(payment => payment.ID == id);
				standIn.Server.MarkPaid(id);
			});
			Assert.Null(Purchase(client, sword, "card", browser, shown).Error);
			Assert.True(pendingWhenPaid, "the purchase was not pending before the test marked it paid");
			// The browser was asked to appear and then to disappear, and the paid payment leaves
			// neither a pending nor a failed entry.
			Assert.Equal(new[] { BrowserStatus.ShouldAppear, BrowserStatus.ShouldDisappear }, shown);
			Assert.False(client.PaymentList.HasPendingPayments);
			Assert.False(client.PaymentList.HasFailedPayments);
			Assert.Null(GameTests.Verify(client, sword).Error);
		}
	}

	[Fact]
	public void PurchaseDeclinedOnTheProvidersPageIsKeptAsFailed()
	{
		using (StandIn standIn = new StandIn())
		{
			using (PridavexClient client = GameTests.Authenticated())
			{
				// Passing Decline as the callback makes the server decline the payment as soon as
				// its page is reached.
				IPaymentProviderController controller = Purchase(client, GameTests.Item(client, "sword"), "card", new Browser(standIn.Server.Decline));
				Assert.Equal(ErrorCode.PaymentBookGeneralError, controller.Error.ErrorCode);
				Assert.Equal(PaymentState.Failed, Assert.Single(client.PaymentList.GetFailedPayments()).GetState());
				Assert.False(client.PaymentList.HasPendingPayments);
			}
			using (PridavexClient second = StandIn.Client())
			{
				Assert.True(second.PaymentList.HasFailedPayments);
			}
		}
	}

	[Fact]
	public void UnsupportedProviderIsRefused()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = GameTests.Authenticated())
		{
			PaymentMethod sms = Methods(client, GameTests.Item(client, "sword")).Single(method => method.ID == "sms");
			// The sms method is listed, but no provider controller can be made for it; the
			// exception names the paymentMethod parameter.
			ArgumentOutOfRangeException refused = Assert.Throws<ArgumentOutOfRangeException>(() => client.CreatePaymentProviderController(sms));
			Assert.Equal("paymentMethod", refused.ParamName);
		}
	}

	[Fact]
	public void PaidCoinPackChangesTheBalanceWithItsEvent()
	{
		using (StandIn standIn = new StandIn())
		using (PridavexClient client = GameTests.Authenticated())
		{
			Assert.Null(Purchase(client, CoinPack(client), "card", new Browser(standIn.Server.MarkPaid)).Error);
			ManualResetEventSlim changed = new ManualResetEventSlim();
			// The handler is attached before re-authenticating so the balance update from that
			// sign-in is not missed; 1.0 is the coin pack's value.
			client.Session.BalanceChanged += (s, e) => changed.Set();
			StandIn.Authenticate(client, null);
			Assert.True(changed.Wait(TimeSpan.FromSeconds(20)), "the balance did not change");
			Assert.Equal(1.0, client.Session.Balance.Value);
		}
	}
}
