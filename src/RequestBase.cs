using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Base class of requests: runs a request, handles its server response and its cancellation.
/// </summary>
internal abstract partial class RequestBase : RequestHandler, ICollectionNode
{
    /// <summary>
    /// Handles a server response. Once the request has finished (cancelled, failed or succeeded), a
    /// late response is only logged, so the final state and error are left as they were.
    /// </summary>
    public override void ProcessResult(IResponse response)
    {
        if (GetState() == RequestState.FinishedWithCancel ||
            GetState() == RequestState.FinishedWithFailure ||
            GetState() == RequestState.FinishedWithSuccess)
        {
            Log.WriteInfo(StringTable.Get(-1558458630) + GetLogName() + StringTable.Get(-1558458576));
            return;
        }

        // Terms are read from the headers before the error check. A response with no headers
        // stores null terms.
        SetTerms(response.GetHeaders() != null ? response.GetHeaders()[StringTable.Get(-1558458567), (string)null].StringValue : null);

        ServerError result = new ServerError(response);
        // A response with no error still fails when accepted terms are set and differ from the
        // response terms. The comparison ignores case and uses the invariant culture. With no
        // accepted terms, this check is skipped.
        if (!result.IsError() && GetAcceptedTerms() != null && string.Compare(GetAcceptedTerms(), response.GetTerms(), StringComparison.InvariantCultureIgnoreCase) != 0)
        {
            result = new ServerError(result.GetHttpStatus(), StringTable.Get(-1558458608), StatusCode.InvalidServerOperation, ErrorCode.MandatoryParamValueNotAllowed);
        }
        if (result.IsError())
        {
            RequestStepResult processingResult;
            // Both branches behave the same apart from tracing. If the error handler throws, the
            // request fails and HandleResponse is never reached.
            if (IsLoggingEnabled())
            {
                Log.WriteInfo(StringTable.Get(-1558458463) + result.GetMessage() + StringTable.Get(-1558474533));
                try
                {
                    processingResult = HandleServerErrorTraced(response, ref result);
                }
                catch (Exception ex)
                {
                    Log.WriteInfo(ex);
                    SetError(new PridavexError(ex));
                    SetState(RequestState.FinishedWithFailure);
                    return;
                }
            }
            else
            {
                try
                {
                    processingResult = HandleServerError(response, ref result);
                }
                catch (Exception ex)
                {
                    Log.WriteInfo(ex);
                    SetError(new PridavexError(ex));
                    SetState(RequestState.FinishedWithFailure);
                    return;
                }
            }

            // Continue goes on to HandleResponse despite the error. Any value other than the three
            // known ones is turned into a failure.
            switch (processingResult)
            {
                case RequestStepResult.FinishWithFailure:
                    // The handler receives result by ref and may replace it, so the stored error
                    // is whatever it left.
                    SetError((PridavexError)result);
                    Log.WriteInfo(StringTable.Get(-1558458482) + GetError().ToString() + StringTable.Get(-1558458376));
                    SetState(RequestState.FinishedWithFailure);
                    return;
                case RequestStepResult.FinishWithSuccess:
                    Log.WriteInfo(StringTable.Get(-1558458431));
                    SetState(RequestState.FinishedWithSuccess);
                    return;
                case RequestStepResult.Continue:
                    Log.WriteInfo(StringTable.Get(-1558459334));
                    break;
                default:
                    SetError(new PridavexError(new InvalidOperationException(StringTable.Get(-1558459362) + processingResult)));
                    Log.WriteInfo(StringTable.Get(-1558458482) + GetError().ToString() + StringTable.Get(-1558458376));
                    SetState(RequestState.FinishedWithFailure);
                    return;
            }
        }

        // Reached with no error or after Continue. The success state is left to HandleResponse,
        // and any exception it throws ends the request with failure.
        try
        {
            HandleResponse(response);
        }
        catch (Exception ex)
        {
            Log.WriteInfo(ex);
            SetError(new PridavexError(ex));
            SetState(RequestState.FinishedWithFailure);
        }
    }

    /// <summary>
    /// Connection-level failure. The event is marked unhandled. An error set earlier is kept;
    /// otherwise a generic connection error is stored. The request always ends in
    /// FinishedWithFailure.
    /// </summary>
    public virtual void HandleFailure(ProgressEventArgs args)
    {
        Log.WriteInfo(string.Format(StringTable.Get(-1558459310), GetType().Name, args.GetException().GetType().Name, args.GetException().Message));
        args.SetHandled(false);

        if (GetError() == null)
        {
            SetError(new PridavexError(StringTable.Get(-1558459259), StatusCode.InvalidServerConnection, ErrorCode.ClientInternalError));
        }

        SetState(RequestState.FinishedWithFailure);
    }

    public virtual void ExecuteRequest(IObservableSource source)
    {
        if (GetState() == RequestState.Cancelling)
        {
            return;
        }
        Log.WriteInfo(StringTable.Get(-1558459195) + GetLogName() + StringTable.Get(-1558474533));

        Prepare();
        // The request may finish here without contacting the server. A failure without an error
        // gets a generic client error, so the log line below has one to print.
        RequestStepResult result = TryFinishEmptyRange();
        if (result == RequestStepResult.FinishWithFailure)
        {
            if (GetError() == null)
            {
                SetError(new PridavexError(StringTable.Get(-1558459182), StatusCode.InvalidServerRequest, ErrorCode.ClientInternalError));
            }
            Log.WriteInfo(StringTable.Get(-1558459087) + GetLogName() + StringTable.Get(-1558459128) + GetError().ToString() + StringTable.Get(-1558458376));
            SetState(RequestState.FinishedWithFailure);
            return;
        }
        if (result == RequestStepResult.FinishWithSuccess)
        {
            Log.WriteInfo(StringTable.Get(-1558459087) + GetLogName() + StringTable.Get(-1558459050));
            SetState(RequestState.FinishedWithSuccess);
            return;
        }

        // State is checked again under the connection lock that Cancel also takes. A cancel that
        // lands between the checks therefore stops the send.
        lock (GetConnection())
        {
            if (GetState() != RequestState.Cancelling && GetState() != RequestState.FinishedWithCancel)
            {
                SetState(RequestState.Executing);
                SendRequest();
            }
        }
    }

    public void Cancel(object arg)
    {
        lock (GetConnection())
        {
            if (GetState() == RequestState.Cancelling || GetState() == RequestState.FinishedWithCancel ||
                GetState() == RequestState.FinishedWithFailure || GetState() == RequestState.FinishedWithSuccess)
            {
                return;
            }
            Log.WriteInfo(StringTable.Get(-1558458985) + GetLogName() + (StringTable.Get(-1558458901) + (arg != null ? arg.ToString() : StringTable.Get(-1558469420)) + StringTable.Get(-1558474533)));

            // The connection is cancelled only when the request was executing; in any earlier
            // state nothing has been sent.
            bool wasExecuting = GetState() == RequestState.Executing;
            SetState(RequestState.Cancelling);
            if (wasExecuting)
            {
                GetConnection().Cancel();
            }

            // Subtasks are cancelled with the same arg, after OnSubtaskStateChanged is detached from each
            // one.
            if (subtasks != null)
            {
                foreach (ICollectionNode subtask in subtasks)
                {
                    subtask.RemoveStateChangedHandler(new EventHandler<CollectionEventArgs>(OnSubtaskStateChanged));
                    subtask.Cancel(arg);
                }
            }
        }

        // Runs outside the lock. Only an error whose status is RequestCancelled gives
        // FinishedWithCancel. A null arg leaves no error and gives FinishedWithFailure.
        SetError((PridavexError)arg);
        SetState(GetError() != null && GetError().Status == StatusCode.RequestCancelled ? RequestState.FinishedWithCancel : RequestState.FinishedWithFailure);
    }

    private readonly IGameConnection connection;
    private User user;
    private Device device;
    private RequestState state = RequestState.Waiting;
    private PridavexError error;
    private string terms;
    private string url;
    private string name;
    private object tag;
    private ICollectionNode parent;
    private List<ICollectionNode> subtasks;
    private int finishedSubtasks;
    private EventHandler<DeviceRequestEventArgs> stateChanged;
    private EventHandler<CollectionEventArgs> nodeStateChanged;

    protected RequestBase(User user, IGameConnection connection) : this(user, (Device)null, connection)
    {
    }

    protected RequestBase(User user, Device device, IGameConnection connection)
    {
        if (connection == null)
        {
            throw new ArgumentNullException("connection");
        }
        this.user = user;
        this.device = device;
        this.connection = connection;
    }

    public IGameConnection GetConnection()
    {
        return connection;
    }

    public User GetUser()
    {
        // A user with no id that owns the current session is the session's anonymous user, which
        // the authentication replaces: the session's user as it is now is sent for it.
        Session session = connection.GetSession();
        if (user != null && !user.HasId() && user.OwnsCurrentSession && session != null)
        {
            return session.User;
        }
        return user;
    }

    public Device GetDevice()
    {
        return device;
    }

    protected void SetDevice(Device value)
    {
        device = value;
    }

    public RequestState GetState()
    {
        return state;
    }

    /// <summary>
    /// A real change of state is reported to every state handler, after the new state is set.
    /// </summary>
    protected void SetState(RequestState value)
    {
        if (state == value)
        {
            return;
        }
        state = value;
        DeviceRequestEventArgs args = new DeviceRequestEventArgs(this);
        EventDispatch.Raise<DeviceRequestEventArgs>(stateChanged, this, args);
        EventDispatch.Raise<CollectionEventArgs>(nodeStateChanged, this, args);
    }

    public bool IsFinished()
    {
        return state == RequestState.FinishedWithSuccess || state == RequestState.FinishedWithFailure || state == RequestState.FinishedWithCancel;
    }

    public PridavexError GetError()
    {
        return error;
    }

    public PridavexError GetLastError()
    {
        return GetError();
    }

    protected void SetError(PridavexError value)
    {
        error = value;
    }

    protected void SetTerms(string value)
    {
        terms = value;
    }

    public string GetTerms()
    {
        return terms;
    }

    /// <summary>
    /// The terms the connection accepted; null skips the terms check.
    /// </summary>
    protected string GetAcceptedTerms()
    {
        return GetConnection().GetAcceptedTerms();
    }

    protected bool IsLoggingEnabled()
    {
#if TRACE
        return true;
#else
        return false;
#endif
    }

    #region Address, name and body

    /// <summary>
    /// The request's own URL, appended to the endpoint's base URL.
    /// </summary>
    public string GetUrl()
    {
        return url;
    }

    protected void SetUrl(string value)
    {
        url = value;
    }

    protected void SetPath(string value)
    {
        SetUrl(value);
    }

    protected void SetContext(string value)
    {
        SetUrl(value);
    }

    /// <summary>
    /// The name of the message the request sends; the reply must carry the reply prefix plus this
    /// name as its type. Without a name set, the class name is used.
    /// </summary>
    public string GetName()
    {
        return string.IsNullOrEmpty(name) ? GetType().Name : name;
    }

    protected void SetName(string value)
    {
        name = value;
    }

    /// <summary>
    /// The spelling some requests use for SetName (they pass the same names).
    /// </summary>
    protected void SetHttpMethod(string value)
    {
        SetName(value);
    }

    public override string GetExpectedType()
    {
        return StringTable.Get(-1558472327) + GetName();
    }

    /// <summary>
    /// The JSON text that the body hooks write; empty when they write nothing.
    /// </summary>
    public string GetBodyText()
    {
        using (DocumentWriter writer = new DocumentWriter(false))
        {
            WriteBody(writer);
            return writer.ToString();
        }
    }

    /// <summary>
    /// A request without a body is sent as a GET, any other as a POST.
    /// </summary>
    public bool UsesGetMethod()
    {
        return string.IsNullOrEmpty(GetBodyText());
    }

    #endregion

    #region Hooks

    /// <summary>
    /// Sets the URL before sending: the URL hooks run in turn, so a subclass's BuildPath can
    /// replace the URL that its base class's BuildRequestUrl set.
    /// </summary>
    protected virtual void Prepare()
    {
        BuildRequestUrl();
        BuildPath();
    }

    protected virtual void BuildRequestUrl()
    {
    }

    protected virtual void BuildPath()
    {
    }

    /// <summary>
    /// The body hooks chain: a request overrides the one it uses; with none, the body is empty.
    /// </summary>
    protected virtual void WriteBody(IJsonWriter writer)
    {
        WriteRequestBody(writer);
    }

    protected virtual void WriteRequestBody(IJsonWriter writer)
    {
        WriteParameters(writer);
    }

    protected virtual void WriteParameters(IJsonWriter writer)
    {
    }

    /// <summary>
    /// Checks before sending, chained: Continue sends the request, FinishWithSuccess and
    /// FinishWithFailure end it without a server call.
    /// </summary>
    protected virtual RequestStepResult TryFinishEmptyRange()
    {
        return CheckPreconditions();
    }

    protected virtual RequestStepResult CheckPreconditions()
    {
        return ValidateInput();
    }

    protected virtual RequestStepResult ValidateInput()
    {
        return ExecuteChallengeAccept();
    }

    protected virtual RequestStepResult ExecuteChallengeAccept()
    {
        return RequestStepResult.Continue;
    }

    /// <summary>
    /// The reply hooks chain; a reply that no request reads ends the request with success.
    /// </summary>
    protected virtual void HandleResponse(IResponse response)
    {
        ReadResponse(response);
    }

    protected virtual void ReadResponse(IResponse response)
    {
        HandleDeviceResponse(response);
    }

    protected virtual void HandleDeviceResponse(IResponse response)
    {
        SetState(RequestState.FinishedWithSuccess);
    }

    /// <summary>
    /// The error hooks chain; unless a request handles the error, it ends the request with it.
    /// </summary>
    protected virtual RequestStepResult HandleServerErrorTraced(IResponse response, ref ServerError serverError)
    {
        Log.WriteDebug(GetLogName() + ": " + (int)serverError.GetStatusCode() + "/" + serverError.GetErrorCode() + " " + serverError.GetMessage());
        return HandleServerError(response, ref serverError);
    }

    protected virtual RequestStepResult HandleServerError(IResponse response, ref ServerError serverError)
    {
        return HandleResponseWithError(response, ref serverError);
    }

    protected virtual RequestStepResult HandleResponseWithError(IResponse response, ref ServerError serverError)
    {
        return HandleError(response, ref serverError);
    }

    protected virtual RequestStepResult HandleError(IResponse response, ref ServerError serverError)
    {
        return RequestStepResult.FinishWithFailure;
    }

    #endregion

    #region Sending

    private void SendRequest()
    {
        Start();
    }

    /// <summary>
    /// Sends the request through its connection; the reply comes back through ProcessResult.
    /// </summary>
    protected virtual void Start()
    {
        GetConnection().Send(this, GetBodyText(), false);
    }

    /// <summary>
    /// Runs the request: the queue calls this. A request that replaces the whole flow overrides it.
    /// </summary>
    public virtual void Execute(IObservableSource source)
    {
        ExecuteRequest(source);
    }

    /// <summary>
    /// A handler for a raw reply (no JSON envelope): the reply's status alone decides.
    /// </summary>
    protected EventHandler<HttpResponse> CreateCompletionHandler()
    {
        return delegate(object sender, HttpResponse reply)
        {
            IResponse response = new IResponse(null);
            response.SetHttpStatus(reply.GetStatusCode(), reply.GetStatusDescription());
            ProcessResult(response);
        };
    }

    #endregion

    #region Queue node

    public bool IsStarted()
    {
        return GetState() != RequestState.Waiting;
    }

    public ICollectionNode Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    /// <summary>
    /// The request as the logs name it.
    /// </summary>
    public string GetLogName()
    {
        return GetType().Name + "(" + GetRequestId() + ")";
    }

    public void AddStateChangedHandler(EventHandler<CollectionEventArgs> handler)
    {
        nodeStateChanged += handler;
    }

    public void RemoveStateChangedHandler(EventHandler<CollectionEventArgs> handler)
    {
        nodeStateChanged -= handler;
    }

    public void AddStateChangedHandler(EventHandler<DeviceRequestEventArgs> handler)
    {
        stateChanged += handler;
    }

    public void RemoveStateChangedHandler(EventHandler<DeviceRequestEventArgs> handler)
    {
        stateChanged -= handler;
    }

    public void AddCompletedHandler(EventHandler<CollectionEventArgs> handler)
    {
        AddStateChangedHandler(handler);
    }

    public void RemoveCompletedHandler(EventHandler<CollectionEventArgs> handler)
    {
        RemoveStateChangedHandler(handler);
    }

    public void AddFinishedHandler(EventHandler<DeviceRequestEventArgs> handler)
    {
        AddStateChangedHandler(handler);
    }

    /// <summary>
    /// Keeps a caller's object with the request.
    /// </summary>
    public void SetTag(object item)
    {
        tag = item;
    }

    public object GetTag()
    {
        return tag;
    }

    /// <summary>
    /// Puts this request under node, as its subtask.
    /// </summary>
    public void AttachTo(ICollectionNode node)
    {
        node.AddSubtask(this);
    }

    /// <summary>
    /// Attaches node as the last subtask. Subtasks run, in order, before the request itself.
    /// </summary>
    public void AddSubtask(ICollectionNode node)
    {
        Insert(subtasks != null ? subtasks.Count : 0, node);
    }

    public void Insert(int index, ICollectionNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }
        if (subtasks == null)
        {
            subtasks = new List<ICollectionNode>();
        }
        if (!subtasks.Contains(node))
        {
            node.Parent = this;
            subtasks.Insert(index, node);
        }
    }

    /// <summary>
    /// Detaches a subtask that has not run yet.
    /// </summary>
    public void RemoveSubtask(ICollectionNode node)
    {
        if (subtasks != null && subtasks.IndexOf(node) >= finishedSubtasks)
        {
            subtasks.Remove(node);
        }
    }

    /// <summary>
    /// The queue's entry: the subtasks run first, one after another, each queued just before this
    /// request (so each is the queue's active request while it runs); the request itself runs when
    /// the queue comes back to it with all of them succeeded. Meanwhile it counts as Executing.
    /// </summary>
    void ICollectionNode.Run(IObservableSource source)
    {
        if (subtasks == null || finishedSubtasks >= subtasks.Count)
        {
            Execute(source);
            return;
        }
        if (GetState() == RequestState.Cancelling || IsFinished())
        {
            return;
        }
        SetState(RequestState.Executing);
        ICollectionNode next = subtasks[finishedSubtasks];
        next.AddStateChangedHandler(new EventHandler<CollectionEventArgs>(OnSubtaskStateChanged));
        source.Enqueue(next, this);
    }

    /// <summary>
    /// A finished subtask: on success the queue runs this request again, for its next step;
    /// failure or cancel ends this request with the subtask's error.
    /// </summary>
    private void OnSubtaskStateChanged(object sender, CollectionEventArgs args)
    {
        if (!args.IsFinished())
        {
            return;
        }
        ICollectionNode subtask = args.GetRequest();
        subtask.RemoveStateChangedHandler(new EventHandler<CollectionEventArgs>(OnSubtaskStateChanged));
        if (GetState() == RequestState.Cancelling || IsFinished())
        {
            return;
        }
        if (args.GetState() == RequestState.FinishedWithSuccess)
        {
            finishedSubtasks++;
            return;
        }
        RequestBase request = subtask as RequestBase;
        SetError(request != null && request.GetError() != null ? request.GetError() : new PridavexError(StringTable.Get(-1558459182), StatusCode.InvalidServerRequest, ErrorCode.ClientInternalError));
        SetState(args.GetState() == RequestState.FinishedWithCancel ? RequestState.FinishedWithCancel : RequestState.FinishedWithFailure);
    }

    #endregion
}
