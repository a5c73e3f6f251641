using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Hands out a mutable Message (its constructors are internal) and sends a copy of it
/// (SendMessageRequest), so the game may change Message while a send is running.
/// </summary>
internal sealed class MessageController : AuthControllerBase, IMessageController
{
	private EventHandler<RequestControllerEventArgs<IMessageController>> messageSent;

	private readonly Message message;

	public MessageController(PridavexClient client) : base(client)
	{
		this.message = new Message(true);
	}

	public event EventHandler<RequestControllerEventArgs<IMessageController>> MessageSent
	{
		add
		{
			lock (this)
			{
				this.messageSent += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.messageSent -= value;
			}
		}
	}

	public Message Message
	{
		get
		{
			return this.message;
		}
	}

	public void Send()
	{
		this.StartRequest(new SendMessageRequest(this.Client.Game, this.Session.User, this.message.Copy(), this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		if (request != null)
		{
			this.RaiseEvent(this.messageSent);
		}
	}
}
