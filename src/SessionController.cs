using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Authenticates the session. LoadSession starts an AuthenticationData request; the client puts
/// the registration stack ahead of it (licence prompt, ConnectGameRequest, DeviceRequest,
/// DeviceUpdateRequest) when the session is not authenticated yet, and applies the finished
/// authentication to the session, which then turns Authenticated.
/// </summary>
internal sealed class SessionController : AuthControllerBase, ISessionController
{
	private EventHandler<RequestControllerEventArgs<ISessionController>> sessionLoaded;

	public SessionController(PridavexClient client) : base(client)
	{
	}

	public event EventHandler<RequestControllerEventArgs<ISessionController>> SessionLoaded
	{
		add
		{
			lock (this)
			{
				this.sessionLoaded += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.sessionLoaded -= value;
			}
		}
	}

	Session ISessionController.Session
	{
		get
		{
			return this.Session;
		}
	}

	public void LoadSession()
	{
		this.StartRequest(new AuthenticationData(this.Client.Game, this.Session, this.Client.GameConnection));
	}

	protected override void HandleRequestResult(RequestBase request, PridavexError error)
	{
		if (request != null)
		{
			this.RaiseEvent(this.sessionLoaded);
		}
	}
}
