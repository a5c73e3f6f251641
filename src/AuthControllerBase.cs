using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Base of the request controllers. A controller starts its requests through StartRequest, which
/// hands them to PridavexClient.RegisterDevice: the client puts the device registration and
/// session authentication (with the licence prompt) ahead of them when the session is not
/// authenticated yet, and queues them. When a request finishes, HandleRequestResult receives
/// the request on success, or null and the error on failure or cancellation (null resets the
/// controller's results); a failure or cancellation is then raised as RequestFailed or
/// RequestCancelled. Events reach the game through the client's dispatcher.
/// </summary>
internal abstract class AuthControllerBase : IRequestController
{
	private readonly PridavexClient client;

	private PridavexError error;

	private EventHandler<RequestControllerEventArgs<IRequestController>> requestFailed;

	private EventHandler<RequestControllerEventArgs<IRequestController>> requestCancelled;

	private readonly List<RequestBase> runningRequests = new List<RequestBase>();

	protected AuthControllerBase(PridavexClient client)
	{
		if (client == null)
		{
			throw new ArgumentNullException("client");
		}

		this.client = client;
	}

	public event EventHandler<RequestControllerEventArgs<IRequestController>> RequestFailed
	{
		add
		{
			lock (this)
			{
				this.requestFailed += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.requestFailed -= value;
			}
		}
	}

	public event EventHandler<RequestControllerEventArgs<IRequestController>> RequestCancelled
	{
		add
		{
			lock (this)
			{
				this.requestCancelled += value;
			}
		}
		remove
		{
			lock (this)
			{
				this.requestCancelled -= value;
			}
		}
	}

	public PridavexError Error
	{
		get
		{
			return this.error;
		}
	}

	protected void SetError(PridavexError value)
	{
		this.error = value;
	}

	protected PridavexClient Client
	{
		get
		{
			return this.client;
		}
	}

	/// <summary>
	/// The client's session; its user and device go into the controllers' requests.
	/// </summary>
	protected Session Session
	{
		get
		{
			return this.client.Session;
		}
	}

	/// <summary>
	/// Clears Error and hands the request to the client, which registers the device first where
	/// needed and queues it. The controller watches the request from then on, after the client's
	/// own handlers, so those (the session's authentication among them) have run when the
	/// controller reports the result.
	/// </summary>
	protected void StartRequest(RequestBase request)
	{
		if (request == null)
		{
			throw new ArgumentNullException("request");
		}

		this.SetError(null);
		this.Client.RegisterDevice(request);

		lock (this.runningRequests)
		{
			this.runningRequests.Add(request);
		}
		request.AddCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnRequestStateChanged));

		// A request may already have finished on the queue before the handler was attached.
		if (request.IsFinished())
		{
			this.OnRequestFinished(request);
		}
	}

	private void OnRequestStateChanged(object sender, CollectionEventArgs args)
	{
		if (args.IsFinished())
		{
			this.OnRequestFinished((RequestBase) args.GetRequest());
		}
	}

	/// <summary>
	/// Runs once per request, whether the handler, StartRequest or a controller's own completion
	/// handler (to report its event after the result is handled) sees the end first.
	/// </summary>
	protected void OnRequestFinished(RequestBase request)
	{
		lock (this.runningRequests)
		{
			if (!this.runningRequests.Remove(request))
			{
				return;
			}
		}
		request.RemoveCompletedHandler(new EventHandler<CollectionEventArgs>(this.OnRequestStateChanged));

		if (request.GetState() == RequestState.FinishedWithSuccess)
		{
			this.HandleRequestResult(request, null);
			return;
		}

		// A request that ended without an error of its own still reports one.
		PridavexError failure = request.GetError() ?? new PridavexError(String.Empty, StatusCode.Undefined);
		this.SetError(failure);
		this.HandleRequestResult(null, failure);

		if (request.GetState() == RequestState.FinishedWithCancel)
		{
			this.RaiseRequestCancelled(new RequestControllerEventArgs<IRequestController>(this));
		}
		else
		{
			this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
		}
	}

	/// <summary>
	/// Result hook: called with the finished request on success, and with null (plus the error)
	/// on failure or cancellation, which resets the controller's results. Controllers that keep
	/// results override it and raise their own event on success.
	/// </summary>
	protected virtual void HandleRequestResult(RequestBase request, PridavexError error)
	{
	}

	protected void RaiseRequestFailed(RequestControllerEventArgs<IRequestController> args)
	{
		this.RaiseEvent(this.requestFailed, args);
	}

	/// <summary>
	/// Ends work that a controller does without a request (such as a download) with the error.
	/// </summary>
	protected void Fail(PridavexError error)
	{
		this.SetError(error);
		this.RaiseRequestFailed(new RequestControllerEventArgs<IRequestController>(this));
	}

	protected void RaiseRequestCancelled(RequestControllerEventArgs<IRequestController> args)
	{
		this.RaiseEvent(this.requestCancelled, args);
	}

	/// <summary>
	/// Raises the handler with this controller as sender and as the event's controller.
	/// </summary>
	protected void RaiseEvent<TController>(EventHandler<RequestControllerEventArgs<TController>> handler) where TController : class, IRequestController
	{
		if (handler != null)
		{
			this.RaiseEvent(handler, new RequestControllerEventArgs<TController>((TController) (object) this));
		}
	}

	/// <summary>
	/// Raises the handler through the client's dispatcher; a throwing handler is reported through
	/// PridavexClient.UnexpectedExceptionUnhandled with this controller.
	/// </summary>
	protected void RaiseEvent<TArgs>(EventHandler<TArgs> handler, TArgs args) where TArgs : EventArgs
	{
		if (handler != null)
		{
			this.Client.InvokeEventHandler(handler, this, args);
		}
	}

	/// <summary>
	/// Copies the items of a list result into a typed array; null stays null.
	/// </summary>
	protected static T[] ToArray<T>(IList items)
	{
		if (items == null)
		{
			return null;
		}

		T[] array = new T[items.Count];
		items.CopyTo(array, 0);
		return array;
	}
}
