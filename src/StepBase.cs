using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text;
using Pridavex.GarneMex.API.Model;

internal partial class StepBase : IDisposable
{
#region methods

	/// <summary>
	/// Parses the body and dispatches it. A JSON array is a batch: each element is dispatched
	/// separately, with the same handler and HTTP status.
	/// </summary>
	[DebuggerStepThrough]
	private void HandleResponse(RequestHandler handler, HttpResponse response)
	{
		IJsonValue json = null;
		try
		{
			json = ResponseParser.Parse(response.GetContent());
			OnResponseReceived(new ConnectionArgs(this, response.GetStatusCode(), response.GetStatusDescription(), response.GetContent(), json, (IResponse)null));
		}
		catch (RequestException exception)
		{
			OnFailure(new ConnectionArgs(this, response.GetStatusCode(), response.GetStatusDescription(), response.GetContent(), exception));
			return;
		}

		// An empty body cannot be dispatched. It is reported as NoContent instead of the real
		// status.
		if (json == null)
		{
			Log.WriteError(StringTable.Get(-1558471943));
			OnFailure(new ConnectionArgs(this, HttpStatusCode.NoContent, StringTable.Get(-1558471895)));
			return;
		}

		if (json.IsArray())
		{
			foreach (IJsonValue item in json.ArrayItems)
			{
				HandleResponse(handler, response.GetStatusCode(), response.GetStatusDescription(), item, response.GetContent());
			}
		}
		else
		{
			HandleResponse(handler, response.GetStatusCode(), response.GetStatusDescription(), json, response.GetContent());
		}
	}

	/// <summary>
	/// Routes one JSON object by its type field. Any exception, including the ServiceExceptions
	/// thrown here, ends in OnFailure with its message appended to statusText.
	/// </summary>
	[DebuggerStepThrough]
	private void HandleResponse(RequestHandler handler, HttpStatusCode status, string statusText, IJsonValue json, string content)
	{
		try
		{
			string type = json[StringTable.Get(-1558472077)].StringValue;
			IResponse result = null;

			if (string.IsNullOrEmpty(type))
			{
				throw new ServiceException(StringTable.Get(-1558472428));
			}

			// Only replies belonging to a pending handler are checked against the expected type
			// and request id. Pushes skip both checks.
			bool isReply = handler != null && type.StartsWith(StringTable.Get(-1558472327), StringComparison.Ordinal);
			if (isReply && type != handler.GetExpectedType())
			{
				throw new ServiceException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558472371), type), handler, null, json);
			}
			if (isReply && handler.GetRequestId() != json[StringTable.Get(-1558472257)].StringValue)
			{
				throw new ServiceException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558472316), handler.GetRequestId(), json[StringTable.Get(-1558472257)].StringValue), handler, null, json);
			}

			if (type == StringTable.Get(-1558472197))
			{
				ProfileResponse profile = new ProfileResponse(json);
				result = profile;
				if (profile.IsSuccess())
				{
					SetClientId(result.GetClientId());
					// A successful profile without a client id counts as an error, so OnLoggedIn
					// is only raised once a client id is set.
					if (string.IsNullOrEmpty(ClientID))
					{
						throw new ServiceException(StringTable.Get(-1558472235), handler, profile, json);
					}
					OnLoggedIn(new ConnectionArgs(this, status, statusText, content, json, profile));
				}
				else
				{
					SetClientId(null);
					OnLoginFailed(new ConnectionArgs(this, result.IsSuccess() ? HttpStatusCode.OK : HttpStatusCode.BadRequest, null, content, json, result));
				}
			}

			if (type == StringTable.Get(-1558471111))
			{
				result = new IResponse(json);
				// State is cleared before OnLoggedOut so that handlers already see the session as
				// logged out.
				loadState = LoadState.None;
				SetClientId(null);
				OnLoggedOut(new ConnectionArgs(this, result.IsSuccess() ? HttpStatusCode.OK : HttpStatusCode.BadRequest, null, content, json, result));
			}

			if (type == StringTable.Get(-1558471152))
			{
				ListAddResponse added = new ListAddResponse(json);
				result = added;
				if (added.IsSuccess())
				{
					registeredTypes.Add(added.GetAddedType());
				}
			}

			if (type == StringTable.Get(-1558471062))
			{
				ListRemoveResponse removed = new ListRemoveResponse(json);
				result = removed;
				if (removed.IsSuccess())
				{
					registeredTypes.Remove(removed.GetRemovedType());
				}
			}

			// Types registered by earlier list-add responses are pushes. They raise OnPushReceived
			// and still reach HandleResult.
			if (registeredTypes.Contains(type))
			{
				result = new IResponse(json);
				OnPushReceived(new ConnectionArgs(this, status, statusText, content, json, result));
			}

			if (result == null)
			{
				result = CreateResponse(json);
			}

			if (!ReportAndRun(new StepContext(handler, status, statusText), result))
			{
				OnUnhandledResponse(new ConnectionArgs(this, status, statusText, content, json, result));
			}
		}
		catch (Exception exception)
		{
			Log.WriteError(exception);
			string message = string.Concat(statusText, StringTable.Get(-1558471102), exception.Message, StringTable.Get(-1558471006));
			OnFailure(new ConnectionArgs(this, status, message, content, json));
		}
	}

	protected virtual bool HandleResult(RequestHandler handler, IResponse response)
	{
		if (handler != null)
		{
			handler.ProcessResult(response);
			return true;
		}
		else
		{
			Log.WriteError(StringTable.Get(-1558470998));
		}
		return false;
	}

#endregion

#region connection

	/// <summary>
	/// The HTTP method of a request with a body, and of one without.
	/// </summary>
	private static readonly string PostMethod = StringTable.Get(-1558470718);
	private static readonly string GetMethod = StringTable.Get(-1558476183);

	private readonly Session session;
	private readonly string sandbox;
	private readonly object dispatchLock = new object();
	private readonly List<IImageUploader> inFlight = new List<IImageUploader>();
	private readonly List<string> registeredTypes = new List<string>();
	private LoadState loadState = LoadState.None;
	private volatile bool connected;
	private string clientId;
	private string acceptedTerms;
	private int timeout;

	public event EventHandler<ConnectionArgs> Connected;
	public event EventHandler<ConnectionArgs> ConnectionFailed;
	public event EventHandler<ConnectionArgs> Disconnected;
	public event EventHandler<ConnectionArgs> DataFailed;

	/// <summary>
	/// A connection for session's main endpoint. A sandbox path, when given, goes between the
	/// endpoint's base URL and each request's own URL.
	/// </summary>
	protected StepBase(Session session, string sandbox)
	{
		if (session == null)
		{
			throw new ArgumentNullException("session");
		}
		this.session = session;
		this.sandbox = sandbox;
	}

	public string ClientID
	{
		get { return string.IsNullOrEmpty(clientId) ? session.GetClientId() : clientId; }
	}

	private void SetClientId(string value)
	{
		clientId = value;
	}

	/// <summary>
	/// Milliseconds each request waits for its reply.
	/// </summary>
	public int Timeout
	{
		get { return timeout; }
		set { timeout = value; }
	}

	public Session GetSession()
	{
		return session;
	}

	public Session GetCredentials()
	{
		return session;
	}

	public string GetSessionToken()
	{
		return session.GetClientToken();
	}

	public string GetAcceptedTerms()
	{
		return acceptedTerms;
	}

	protected void SetAcceptedTerms(string value)
	{
		acceptedTerms = value;
	}

	public bool IsConnected()
	{
		return connected;
	}

	public bool HasConnection()
	{
		lock (inFlight)
		{
			return connected || inFlight.Count > 0;
		}
	}

	private IHttpConfiguration GetEndpoint()
	{
		return session.GetMainEndpoint();
	}

	/// <summary>
	/// HTTP needs no standing connection: connecting checks that the endpoint names a server, then
	/// reports Connected, or ConnectionFailed with the reason.
	/// </summary>
	public void Connect(Game game, RequestState state)
	{
		Log.WriteInfo("connect " + (game != null ? game.ID : string.Empty) + " (" + state + ")");
		string baseUrl = null;
		string reason = null;
		try
		{
			baseUrl = GetEndpoint() != null ? GetEndpoint().GetBaseUrl() : null;
		}
		catch (InvalidOperationException exception)
		{
			reason = exception.Message;
		}
		Uri address;
		if (string.IsNullOrEmpty(baseUrl) || !Uri.TryCreate(baseUrl, UriKind.Absolute, out address))
		{
			connected = false;
			OnConnectionFailed(new ConnectionArgs(this, HttpStatusCode.ServiceUnavailable, reason ?? "no server address"));
			return;
		}
		connected = true;
		EventDispatch.Raise<ConnectionArgs>(Connected, this, new ConnectionArgs(this, HttpStatusCode.OK, baseUrl));
	}

	public void Connect(RequestState state)
	{
		Connect((Game)null, state);
	}

	public void EnsureConnected(Game game, bool force)
	{
		if (force || !IsConnected())
		{
			Connect(game, RequestState.Executing);
		}
	}

	public void EnsureConnected(bool force)
	{
		EnsureConnected((Game)null, force);
	}

	public void Send(RequestBase request, bool force)
	{
		Send(request, request.GetBodyText(), force);
	}

	/// <summary>
	/// Sends a request: to the endpoint's base URL plus the request's URL, with data as its JSON
	/// body (a POST; a GET when there is none), the request's name and id as headers. The reply
	/// comes back to the request through the envelope checks. Unless forced, a connection that is
	/// not connected connects first, and refuses to send when that fails.
	/// </summary>
	public void Send(RequestBase request, string data, bool force)
	{
		if (!force && !IsConnected())
		{
			Connect(RequestState.Executing);
			if (!IsConnected())
			{
				throw new InvalidOperationException("not connected: " + request.GetLogName());
			}
		}
		IImageUploader uploader = GetEndpoint().CreateUploader((sandbox ?? string.Empty) + request.GetUrl(), Encoding.UTF8, null, session.GetGame());
		uploader.Timeout = timeout;
		uploader.SetMessageName(request.GetName());
		uploader.SetRequestId(request.GetRequestId());
		uploader.AddCompletedHandler(delegate(object sender, HttpResponse reply) { OnReply(uploader, request, reply); });
		uploader.AddFailedHandler(delegate(object sender, HttpResponse reply) { OnReply(uploader, request, reply); });
		lock (inFlight)
		{
			inFlight.Add(uploader);
		}
		uploader.SendAsync(string.IsNullOrEmpty(data) ? GetMethod : PostMethod, data ?? string.Empty, null, BodyFormat.String);
	}

	/// <summary>
	/// Loads url (absolute, or relative to the endpoint) with a GET and hands the raw reply to
	/// completion, whether it succeeded or failed.
	/// </summary>
	public void SendRawRequest(RequestBase request, string url, EventHandler<HttpResponse> completion)
	{
		IImageUploader uploader = GetEndpoint().CreateUploader(url, Encoding.UTF8, null, session.GetGame());
		uploader.Timeout = timeout;
		EventHandler<HttpResponse> done = delegate(object sender, HttpResponse reply)
		{
			lock (inFlight)
			{
				inFlight.Remove(uploader);
			}
			completion(sender, reply);
		};
		uploader.AddCompletedHandler(done);
		uploader.AddFailedHandler(done);
		lock (inFlight)
		{
			inFlight.Add(uploader);
		}
		uploader.SendAsync(GetMethod, BodyFormat.String);
	}

	/// <summary>
	/// A reply with a body goes through the envelope checks to the request, whatever its status.
	/// No reply at all is a connection failure, which ends the request through HandleFailure.
	/// </summary>
	private void OnReply(IImageUploader uploader, RequestBase request, HttpResponse reply)
	{
		lock (inFlight)
		{
			inFlight.Remove(uploader);
		}
		if (reply.GetContent() == null && reply.GetRawContent() == null && reply.GetStream() == null)
		{
			ProgressEventArgs failure = new ProgressEventArgs(null, request, new WebException(reply.GetStatusDescription(), WebExceptionStatus.ConnectFailure));
			request.HandleFailure(failure);
			return;
		}
		lock (dispatchLock)
		{
			HandleResponse(request, reply);
		}
	}

	/// <summary>
	/// Stops every request in flight; their requests end through their own cancel.
	/// </summary>
	public void Cancel()
	{
		IImageUploader[] uploaders;
		lock (inFlight)
		{
			uploaders = inFlight.ToArray();
			inFlight.Clear();
		}
		foreach (IImageUploader uploader in uploaders)
		{
			uploader.Cancel();
		}
	}

	/// <summary>
	/// Drops the connection: requests in flight are stopped and the login state is forgotten.
	/// </summary>
	public void AbandonConnection()
	{
		Cancel();
		connected = false;
		loadState = LoadState.None;
		SetClientId(null);
		SetAcceptedTerms(null);
	}

	public void Dispose()
	{
		AbandonConnection();
	}

	protected virtual IResponse CreateResponse(IJsonValue json)
	{
		return new IResponse(json);
	}

	/// <summary>
	/// Gives the reply its HTTP status, then hands it to its handler.
	/// </summary>
	protected virtual bool ReportAndRun(StepContext context, IResponse response)
	{
		response.SetHttpStatus(context.GetStatus(), context.GetStatusText());
		return HandleResult(context.GetHandler(), response);
	}

	private void OnFailure(ConnectionArgs args)
	{
		Log.WriteError((int)args.GetHttpStatus() + " " + args.GetMessage());
		EventDispatch.Raise<ConnectionArgs>(DataFailed, this, args);
	}

	private void OnConnectionFailed(ConnectionArgs args)
	{
		Log.WriteError(args.GetMessage());
		EventDispatch.Raise<ConnectionArgs>(ConnectionFailed, this, args);
	}

	private void OnLoggedIn(ConnectionArgs args)
	{
		loadState = LoadState.LoggedIn;
		connected = true;
		EventDispatch.Raise<ConnectionArgs>(Connected, this, args);
	}

	private void OnLoginFailed(ConnectionArgs args)
	{
		connected = false;
		OnConnectionFailed(args);
	}

	private void OnLoggedOut(ConnectionArgs args)
	{
		connected = false;
		EventDispatch.Raise<ConnectionArgs>(Disconnected, this, args);
	}

	private void OnPushReceived(ConnectionArgs args)
	{
		Log.WriteDebug("push " + (args.GetResponse() != null ? args.GetResponse().GetDescription() : string.Empty));
	}

	private void OnResponseReceived(ConnectionArgs args)
	{
		Log.WriteDebug("reply " + (int)args.GetHttpStatus() + " " + args.GetMessage());
	}

	private void OnUnhandledResponse(ConnectionArgs args)
	{
		Log.WriteDebug("reply unhandled " + (args.GetResponse() != null ? args.GetResponse().GetDescription() : string.Empty));
	}

#endregion
}
