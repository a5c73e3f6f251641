using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// One payment: the acquisition of a game item through a payment method at a price. Its id and
/// state come from the server's replies (or from the stored payment list); the client never moves
/// a payment to a paid state by itself.
/// </summary>
internal sealed class IUserSession : Entity
{
	private PaymentState state;
	private GameItem gameItem;
	private PaymentMethod paymentMethod;
	private Money price;

	/// <summary>
	/// A stored payment with the given acquisition id; Restore fills in the rest.
	/// </summary>
	internal IUserSession(string id) : base(id)
	{
		this.state = PaymentState.Unknown;
	}

	/// <summary>
	/// A new payment, not yet sent to the server, for the item through the method at the price.
	/// </summary>
	internal IUserSession(GameItem gameItem, PaymentMethod paymentMethod, Money price) : base((string)null)
	{
		if (gameItem == null)
		{
			throw new ArgumentNullException("gameItem");
		}
		if (paymentMethod == null)
		{
			throw new ArgumentNullException("paymentMethod");
		}
		if (price == null)
		{
			throw new ArgumentNullException("price");
		}
		this.gameItem = gameItem;
		this.paymentMethod = paymentMethod;
		this.price = price;
		this.state = PaymentState.Created;
	}

	/// <summary>
	/// The server's answer to a payment request: item, method and price are those of the payment
	/// that was sent, id and state are those of the reply (the sent id is kept when the reply has
	/// none).
	/// </summary>
	internal IUserSession(IUserSession paymentInfo, IJsonValue data) : base(IUserSession.GetReplyId(paymentInfo, data))
	{
		this.gameItem = paymentInfo.gameItem;
		this.paymentMethod = paymentInfo.paymentMethod;
		this.price = paymentInfo.price;
		this.state = paymentInfo.state;
		if (data != null)
		{
			this.LoadFrom(data);
		}
	}

	private static string GetReplyId(IUserSession paymentInfo, IJsonValue data)
	{
		if (paymentInfo == null)
		{
			throw new ArgumentNullException("paymentInfo");
		}
		string id = data != null ? data["id", (string)null].StringValue : null;
		return string.IsNullOrEmpty(id) ? paymentInfo.ID : id;
	}

	internal PaymentState GetState()
	{
		return this.state;
	}

	/// <summary>
	/// Reads the state the server reports. A missing or unknown state leaves the current one.
	/// </summary>
	internal override void LoadFrom(IJsonValue data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		string stateName = data["state", (string)null].StringValue;
		if (!string.IsNullOrEmpty(stateName))
		{
			this.state = IUserSession.ParseState(stateName, this.state);
		}
	}

	private static PaymentState ParseState(string stateName, PaymentState defaultState)
	{
		foreach (PaymentState value in Enum.GetValues(typeof(PaymentState)))
		{
			if (string.Compare(value.ToString(), stateName, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return value;
			}
		}
		return defaultState;
	}

	/// <summary>
	/// Restores a stored payment (see SaveAll). The payment method is rebuilt through the session's
	/// payment method factory for the stored item.
	/// </summary>
	internal void Restore(Game game, PaymentMethodFactory factory, IJsonValue data)
	{
		if (game == null)
		{
			throw new ArgumentNullException("game");
		}
		if (factory == null)
		{
			throw new ArgumentNullException("factory");
		}
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		this.LoadFrom(data);
		IJsonValue item = data["game_item", (IJsonValue)null];
		if (item != null)
		{
			this.gameItem = GameItem.Create(game, item);
		}
		IJsonValue method = data["payment_method", (IJsonValue)null];
		if (method != null && this.gameItem != null)
		{
			this.paymentMethod = factory.CreatePaymentMethod(this.gameItem, method);
		}
		IJsonValue amount = data["price", (IJsonValue)null];
		if (amount != null)
		{
			this.price = new Money(amount);
		}
	}

	/// <summary>
	/// The payment as sent to the server: its id once it has one, the item id, the payment method
	/// reference and the price.
	/// </summary>
	internal override void SaveTo(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			if (this.HasId())
			{
				writer.WriteProperty("id", this.ID);
			}
			if (this.gameItem != null)
			{
				writer.WriteProperty("game_item_id", this.gameItem.ID);
			}
			if (this.paymentMethod != null)
			{
				writer.WritePropertyName("payment_method");
				this.paymentMethod.SaveTo(writer);
			}
			if (this.price != null)
			{
				writer.WritePropertyName("price");
				this.price.WriteTo(writer);
			}
		}
	}

	/// <summary>
	/// The payment as stored in the payment list; Restore reads it back.
	/// </summary>
	internal override void SaveAll(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			writer.WriteProperty("acquisition_id", this.ID);
			writer.WriteProperty("state", this.state.ToString().ToLowerInvariant());
			if (this.gameItem != null)
			{
				writer.WritePropertyName("game_item");
				this.gameItem.SaveAll(writer);
			}
			if (this.paymentMethod != null)
			{
				writer.WritePropertyName("payment_method");
				this.paymentMethod.SaveAll(writer);
			}
			if (this.price != null)
			{
				writer.WritePropertyName("price");
				this.price.WriteTo(writer);
			}
		}
	}

	public override string ToString()
	{
		return this.ID + " (" + this.state + ")";
	}
}
