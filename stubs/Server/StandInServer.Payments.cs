// Stand-in for the game-services server's billing: an item's payment methods with their providers
// and prices (from the data file), a purchase through a provider, its confirmation, and the
// provider's payment page that a browser opens. Billing is not rebuilt: every purchase is answered
// unpaid (pending; failed when the price sent is not the method's, or when a test's own call
// declines it), and only a test's own call (MarkPaid) marks a payment paid, which makes the item
// owned or credits a coin pack's coins to the user's balance.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Pridavex.StandIn
{
	public sealed partial class StandInServer
	{
		private static readonly string PaymentMethodsPath = Token(-1558447235);
		private static readonly string MethodKey = Token(-1558447176);
		private static readonly string ProviderKey = Token(-1558470095);
		private static readonly string BuyPath = Token(-1558447332);
		private static readonly string ConfirmPath = Token(-1558447252);
		private static readonly string PaymentKey = Token(-1558467185);
		private const string PagePath = "pay";
		private const string ReturnPath = "pay/return";

		/// <summary>The payments made, by id: game, user, item, method and state.</summary>
		private readonly Dictionary<string, JsonObject> payments = new Dictionary<string, JsonObject>();

		/// <summary>Each user's balance, by user id: paid coin packs credit it (challenges keep their stakes in it too).</summary>
		private readonly Dictionary<string, JsonObject> balances = new Dictionary<string, JsonObject>();

		/// <summary>
		/// A test's own call: the payment is paid (booked). Its item becomes owned, or, for a coin
		/// pack, its coins are credited to the user's balance.
		/// </summary>
		public void MarkPaid(string paymentId)
		{
			lock (state)
			{
				JsonObject payment = payments[paymentId];
				payment["state"] = "booked";
				string gameId = (string)payment["game"];
				JsonObject item = Item(gameId, (string)payment["item"]);
				if (item["coins"] == null)
				{
					RecordPurchase(gameId, (string)item["id"]);
					return;
				}
				string userId = (string)payment["user"];
				JsonObject balance = balances.TryGetValue(userId, out JsonObject held) ? held : new JsonObject { ["amount"] = 0L, ["currency"] = item["coins"]["currency"].DeepClone() };
				balance["amount"] = (long)balance["amount"] + (long)item["coins"]["amount"];
				balances[userId] = balance;
			}
		}

		/// <summary>A test's own call: the person paying declines on the provider's page, so the payment fails.</summary>
		public void Decline(string paymentId)
		{
			lock (state)
			{
				payments[paymentId]["state"] = "failed";
			}
		}

		partial void AddBalance(string userId, JsonObject reply)
		{
			if (balances.TryGetValue(userId, out JsonObject balance))
			{
				reply["balance"] = balance.DeepClone();
			}
		}

		partial void AddPaymentRoutes()
		{
			routes.Add((x, gameId, rest) =>
			{
				if (rest.StartsWith(ItemPath, StringComparison.Ordinal) && rest.EndsWith(PaymentMethodsPath, StringComparison.Ordinal))
				{
					ListPaymentMethods(x, gameId, rest.Substring(ItemPath.Length, rest.Length - ItemPath.Length - PaymentMethodsPath.Length));
				}
				else if (rest.StartsWith(UsersPath, StringComparison.Ordinal) && rest.EndsWith(BuyPath, StringComparison.Ordinal))
				{
					Buy(x, gameId, rest.Substring(UsersPath.Length, rest.Length - UsersPath.Length - BuyPath.Length));
				}
				else if (rest.StartsWith(UsersPath, StringComparison.Ordinal) && rest.Contains(ConfirmPath))
				{
					string[] parts = rest.Substring(UsersPath.Length).Split(new[] { ConfirmPath }, StringSplitOptions.None);
					Confirm(x, gameId, parts[0], parts[1]);
				}
				else
				{
					return false;
				}
				return true;
			});
			pages.Add((context, path) =>
			{
				string id = context.Request.QueryString["id"] ?? "";
				if (path != PagePath && path != ReturnPath)
				{
					return false;
				}
				if (!payments.ContainsKey(id))
				{
					context.Response.StatusCode = (int)HttpStatusCode.NotFound;
				}
				else if (path == PagePath)
				{
					// The provider's page takes no payment here: it sends the browser back unpaid.
					context.Response.Redirect(BaseUrl + ReturnPath + "?id=" + Uri.EscapeDataString(id));
				}
				context.Response.Close();
				return true;
			});
		}

		private static JsonObject[] Methods(JsonObject item)
		{
			return (item["payment_methods"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToArray();
		}

		/// <summary>
		/// The methods by which the item can be paid: each provider with the item's prices for it;
		/// a provider with a page names the page and the address it returns to.
		/// </summary>
		private void ListPaymentMethods(Exchange x, string gameId, string itemId)
		{
			JsonObject item = PathItem(x, gameId, itemId);
			if (item == null)
			{
				return;
			}
			JsonArray found = new JsonArray();
			foreach (JsonObject method in Methods(item))
			{
				JsonObject element = new JsonObject
				{
					["id"] = method["id"].DeepClone(),
					[ProviderKey] = method["provider"].DeepClone(),
					["kind"] = method["kind"].DeepClone(),
					["name"] = method["name"].DeepClone(),
					["image_url"] = method["image_url"]?.DeepClone(),
					["prices"] = new JsonArray((method["prices"] as JsonArray ?? new JsonArray()).Select(price => (JsonNode)new JsonObject { ["amount"] = price.DeepClone() }).ToArray()),
				};
				if ((bool?)method["page"] == true)
				{
					element["attached_data"] = new JsonObject { ["url"] = BaseUrl + PagePath, ["return_url"] = BaseUrl + ReturnPath };
				}
				found.Add(new JsonObject { [MethodKey] = element });
			}
			x.Reply(found);
		}

		/// <summary>
		/// A purchase of an item by one of its methods at one of the method's prices: recorded as
		/// pending (billing answers unpaid); a price the method does not have fails the payment.
		/// </summary>
		private void Buy(Exchange x, string gameId, string userId)
		{
			JsonObject sent = x.Body?[PaymentKey] as JsonObject;
			JsonObject item = Item(gameId, (string)sent?["game_item_id"]);
			if (!users.ContainsKey(Uri.UnescapeDataString(userId)) || item == null)
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such user or item");
				return;
			}
			JsonObject method = Methods(item).FirstOrDefault(m => (string)m["id"] == (string)sent["payment_method"]?["id"] && (string)m["provider"] == (string)sent["payment_method"]?[ProviderKey]);
			if (method == null)
			{
				x.Error((HttpStatusCode)422, 500, "the item has no such payment method");
				return;
			}
			bool priced = (method["prices"] as JsonArray ?? new JsonArray()).Any(price =>
				(long)price["amount"] == (long?)sent["price"]?["amount"] && string.Equals((string)price["currency"], (string)sent["price"]?["currency"], StringComparison.OrdinalIgnoreCase));
			JsonObject payment = new JsonObject
			{
				["id"] = "payment-" + (++counter),
				["game"] = gameId,
				["user"] = Uri.UnescapeDataString(userId),
				["item"] = (string)item["id"],
				["method"] = (string)method["id"],
				["state"] = priced ? "pending" : "failed",
			};
			payments[(string)payment["id"]] = payment;
			ReplyPayment(x, payment);
		}

		/// <summary>The state of the user's payment: pending until paid, booked once paid, or failed.</summary>
		private void Confirm(Exchange x, string gameId, string userId, string paymentId)
		{
			if (!payments.TryGetValue(Uri.UnescapeDataString(paymentId), out JsonObject payment) || (string)payment["game"] != gameId || (string)payment["user"] != Uri.UnescapeDataString(userId))
			{
				x.Error(HttpStatusCode.NotFound, 0, "no such payment");
				return;
			}
			ReplyPayment(x, payment);
		}

		private static void ReplyPayment(Exchange x, JsonObject payment)
		{
			JsonObject body = new JsonObject { [PaymentKey] = new JsonObject { ["id"] = payment["id"].DeepClone(), ["state"] = payment["state"].DeepClone() } };
			if ((string)payment["state"] == "failed")
			{
				x.Error((HttpStatusCode)402, 500, "the payment failed", body);
				return;
			}
			x.Reply(body);
		}

		private sealed partial class Exchange
		{
			public void Error(HttpStatusCode status, int errorCode, string message, JsonObject body)
			{
				Send(status, new JsonObject { ["error"] = message, ["error_code"] = errorCode, ["body"] = body });
			}
		}
	}
}
