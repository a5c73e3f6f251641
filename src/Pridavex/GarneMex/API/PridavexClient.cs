namespace Pridavex.GarneMex.API
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Pridavex.GarneMex.API.Model;


    /// <summary>
    /// Provides an interface to GarneMex XNA.
    /// </summary>
    /// <remarks>
    /// The PridavexClient class provides controllers for various use
    /// cases within Pridavex GarneMex XNA. For some of the controllers,
    /// it also provides model instances to wrap the response data of
    /// certain server calls.
    ///
    ///	<para>
    /// Control Flow:
    ///	To using Pridavex services, calling applications must first
    /// call CreateSessionController, sending the request to register
    /// the device and authenticate the application. Once the application
    /// has been authenticated, the calling application makes additional
    /// calls to send and request scores and other relevant data.
    ///	</para>
    ///
    ///	<para>
    ///	<b>Model objects</b>:
    /// With the provided model objects, you can chain together multiple
    /// calls through the controllers. For example, user.Buddies may exist
    /// if you passed user to a UserController to retrieve the list.
    ///	</para>
    ///
    ///	<para>
    /// <b>IEventDispatcher</b>:
    /// PridavexClient does not guarantee that all the various controllers run on the same thread.
    /// To simplifiy event handling multithreading issues, use UpdateDispatcher() of a
    /// dispatcher trough which all controllers should marshal their event notification.
    /// </para>
    /// </remarks>
    /// <threadsafety static="true" instance="true" />
    public sealed class PridavexClient : IDisposable, IServiceProvider, IEventDispatcher, IServiceProviderExt
    {
        #region Events

        /// <summary>
        /// Notify subscriber when new controller was created
        /// </summary>
        public event EventHandler<RequestControllerEventArgs<IRequestController>> ControllerCreated;

        /// <summary>
        /// Notify subscriber when device is created.
        /// </summary>
        public event EventHandler<DeviceCreatedEventArgs> DeviceCreated;

        /// <summary>
        /// Notifies subscriber when client recovered from unexpected exception.
        /// </summary>
        public event EventHandler<UnexpectedExceptionEventArgs> UnexpectedExceptionUnhandled;

        /// <summary>
        /// Notifies subscriber when the client running any request.
        /// </summary>
        public event EventHandler<EventArgs> ProcessingChanged;

        /// <summary>
        /// Notifies subscriber when license needs to be accepted before any other request.
        /// </summary>
        public event EventHandler<LicenseGuardEventArgs> LicenseRequiresAcceptance;

        #endregion

        #region Fields

        private PridavexClientStatus status;
        private IEventDispatcher dispatcher;
        /// <summary>
        /// Doubles as the lifetime marker: IsDisposed is true whenever this is null, both before
        /// Initialize assigns it and after Dispose clears it.
        /// </summary>
        private IObservableSource requestQueue;
        /// <summary>
        /// Holds the current IsProcessing value.
        /// </summary>
        private bool isProcessing;
        private object tag;
        private Session session;
        private AchievementList achievementList;
        private GameItemList gameItemList;
        private PaymentList paymentList;
        private ScoreSubmitQueue scoreSubmitQueue;
        private ScoreList scoreList;
        private IGameConnection gameConnection;

        #endregion

        /// <summary>
        /// Instantiate PridavexClient by specifying minimal set of parameters.
        /// </summary>
        /// <param name="version">
        /// Version of the game - will be automatically populated to the Pridavex as 
        /// Configuration.GameVersion property.
        /// </param>
        /// <param name="gameID">
        /// Pridavex assigned game identifier. E.g. \"&lt;game-id&gt;\".
        /// </param>
        /// <param name="secret">
        /// Pridavex assigned game secret. E.g. \"&lt;game-secret&gt;\".
        /// </param>
        /// <param name="currency">
        /// This currency must NOT be null if your game uses virtual items/in-game purchase. In all other cases
        /// it should be just be set to \"USD\" (or it can be null).
        /// </param>
        public PridavexClient(Version version, string gameID, string secret, string currency)
            : this(new ConfigurationBuilder(null, version, gameID, secret, currency))
        {
        }

        /// <summary>
        /// A timeout of zero or less falls back to 30000 ms (30 s) in Initialize.
        /// </summary>
        internal PridavexClient(GameDescriptor game, AwardList awardList, IEventDispatcher dispatcher, int timeout, string userAgent, bool autoSubmit)
            : this(new ConfigurationBuilder(game, awardList, dispatcher, timeout, userAgent, autoSubmit))
        {
        }

        /// <summary>
        /// Instantiates a PridavexClient with the given parameters.
        /// </summary>
        public PridavexClient(ConfigurationBuilder configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration", StringTable.Get(-1558455469));
            }

            this.Initialize(configuration);
        }

        private void Initialize(ConfigurationBuilder configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // A dispatcher is required. Here "configuration" is the parameter name and
            // "dispatcher" the message.
            if (configuration.GetEventDispatcher() == null)
            {
                throw new ArgumentNullException("configuration", "dispatcher");
            }

            GameDescriptor game = configuration.BuildConfiguration();
            // A stored award list wins. Because ?? short-circuits, BuildAwards runs only when
            // nothing was stored.
            AwardList awardList = EncryptedFileStore.LoadAwardList() ?? configuration.BuildAwards();

            if (game == null)
            {
                throw new ArgumentNullException("configuration", "game");
            }

            // do checks if permissions match. Illegal configuration throws 
            if (!game.HasId() && !configuration.GetSkipCredentials())
            {
                throw new ArgumentException(Constants.ClientGameIdMissing);
            }
            if (!game.HasSecret() && !configuration.GetSkipCredentials())
            {
                throw new ArgumentException(Constants.ClientGameSecretMissing);
            }

            // Null only when both the stored and the configured award lists are null.
            if (awardList == null)
            {
                throw new ArgumentNullException("configuration", "awardlist");
            }

            // update the local dispatcher with the one passed in 
            this.dispatcher = configuration.GetEventDispatcher();

            // The dispatcher is already assigned when the status object receives this client, so
            // any dispatch made through IEventDispatcher.Invoke finds one.
            this.status = new PridavexClientStatus(this);
            this.status.StartNetworkMonitoring();

            // Stays true only when a persisted session was loaded. It is cleared when a fresh
            // Session is created below.
            bool sessionRestored = true;

            // A main endpoint from the configuration is used as is. Otherwise one is built from
            // the user agent and the auto-submit setting.
            IHttpConfiguration mainEndpoint = configuration.GetMainEndpoint() ?? DateFormatter.CreateHttpConfiguration(configuration.GetUserAgent(), configuration.GetAutoSubmit());

            IHttpConfiguration fallbackEndpoint = configuration.GetFallbackEndpoint();
            IHttpConfiguration statsEndpoint = configuration.GetStatsEndpoint();
            IHttpConfiguration requestEndpoint = configuration.GetRequestEndpoint();

            // A null result from LoadSession leaves Session null, which the next block handles.
            this.SetSession(EncryptedFileStore.LoadSession(this, mainEndpoint, fallbackEndpoint, statsEndpoint, requestEndpoint, game));

            // now provide the session
            if (this.Session == null)
            {
                this.SetSession(new Session(this, mainEndpoint, fallbackEndpoint, statsEndpoint, requestEndpoint, game));

                // Persistence is set only for a freshly created session; a restored one keeps what
                // was stored.
                this.Session.SetPersistenceEnabled(configuration.GetPersistenceEnabled());

                sessionRestored = false;
            }

            // Attached for both restored and new sessions.
            this.Session.AddDeviceChangedHandler(new EventHandler<SessionDeviceChangedEventArgs>(OnSessionDeviceChanged));

            // Each cached list is loaded first, and a fresh one is created only when loading
            // yields null. Order matters: the payment and score lists need the session set above.
            this.SetAchievementList(EncryptedFileStore.LoadAchievements(awardList, game));
            if (this.AchievementList == null)
            {
                this.SetAchievementList(new AchievementList(awardList));
            }

            this.SetGameItemList(EncryptedFileStore.LoadGameItems(game));
            if (this.GameItemList == null)
            {
                this.SetGameItemList(new GameItemList(game));
            }

            this.SetPaymentList(EncryptedFileStore.LoadPayments(game, this.Session.GetPaymentMethodFactory()));
            if (this.PaymentList == null)
            {
                this.SetPaymentList(new PaymentList(game, this.Session.GetPaymentMethodFactory()));
            }

            this.SetScoreSubmitQueue(EncryptedFileStore.LoadScoreSubmitQueue(game));
            if (this.ScoreSubmitQueue == null)
            {
                this.SetScoreSubmitQueue(new ScoreSubmitQueue(game));
            }

            this.SetScoreList(EncryptedFileStore.LoadScoreList(this.Session));
            if (this.ScoreList == null)
            {
                this.SetScoreList(new ScoreList(this.Session));
            }

            // With sandbox enabled the connection gets a string from the table, otherwise null.
            this.SetGameConnection(new ReportingStep(this.Session, configuration.GetSandboxEnabled() ? StringTable.Get(-1558456215) : null));

            // Dispose detaches both handlers before disposing the connection.
            this.GameConnection.DataFailed += new EventHandler<ConnectionArgs>(OnConnectionDataFailed);
            this.GameConnection.Disconnected += new EventHandler<ConnectionArgs>(OnConnectionDisconnected);

            // set the default timeout
            this.GameConnection.Timeout = (configuration.Timeout <= 0) ? 30000 : configuration.Timeout;

            // Until this line requestQueue is null, so IsDisposed reports true and the connection
            // and registration handlers ignore anything raised earlier during setup.
            this.requestQueue = new TaskQueueProcessor("PridavexClient");
            // The queue routes notifications by event-args type: ProgressEventArgs goes to the
            // request-error handler, ErrorEventArgs marks the client idle and ItemEventArgs marks
            // it busy. All three are attached before Start so no notification from the first
            // request is missed.
            this.requestQueue.AddTaskFailedHandler(new EventHandler<ProgressEventArgs>(OnRequestControllerRequestError));
            this.requestQueue.AddIdleHandler(new EventHandler<ErrorEventArgs>(OnRequestQueueIdle));
            this.requestQueue.AddBusyHandler(new EventHandler<ItemEventArgs>(OnRequestQueueBusy));

            this.requestQueue.Start();

            object[] @params = new Object[11];
            @params[0] = "Client Initialized (ClientVersion: ";
            // "n/a" when no main endpoint was configured, since the version is read from it.
            @params[1] = (configuration.GetMainEndpoint() != null ? configuration.GetMainEndpoint().ResolveAppValue("version") : "n/a");
            @params[2] = "; APIVersion: ";
            @params[3] = ApiVersion;
            @params[4] = "; Session: ";
            @params[5] = sessionRestored ? "new" : "restored";
            @params[6] = "; Device: ";
            @params[7] = this.Session.Device.ToString();
            @params[8] = "; Game: ";
            @params[9] = this.Session.GetGame();
            @params[10] = ")";
            Log.WriteInfo(String.Concat(@params));
        }

        void OnRequestQueueBusy(object sender, ItemEventArgs e)
        {
            IsProcessing = true;
        }

        void OnRequestQueueIdle(object sender, ErrorEventArgs e)
        {
            IsProcessing = false;
        }

        /// <summary>
        /// Cancelled requests and requests that are not RequestBase are ignored. The request gets
        /// first chance through HandleFailure, and only an unhandled event sends a PridavexError
        /// with its status code to the source's CancelAll.
        /// </summary>
        private void OnRequestControllerRequestError(object sender, ProgressEventArgs eventArgs)
        {
            if (IsDisposed)
            {
                return;
            }

            if (!eventArgs.IsCancelled())
            {
                RequestBase request = eventArgs.GetRequest() as RequestBase;
                if (request != null)
                {
                    request.HandleFailure(eventArgs);

                    // error was not handled -- we need to handle it by firing the error 
                    if (!eventArgs.IsHandled())
                    {
                        eventArgs.GetSource().CancelAll(new PridavexError(eventArgs.GetStatusCode()));
                    }
                }
            }
        }


        /// <summary>
        /// Gets the version.
        /// </summary>
        public Version Version
        {
            get
            {
                return PridavexClient.ApiVersion;
            }
        }


        /// <summary>
        /// Gets the platform.
        /// </summary>
        public string Platform
        {
            get
            {
                return PridavexClient.ApiPlatform;
            }
        }


        /// <summary>
        /// Gets the BuildTag for the PridavexClient.
        /// </summary>
        /// <remarks>
        /// The build tag is a readable string, which represents the platform, the API version and the build type.
        /// </remarks>
        public string BuildTag
        {
            get
            {
                return PridavexClient.ApiBuildTag;
            }
        }


        /// <summary>
        /// Gets the build tag
        /// </summary>
        public static string ApiBuildTag
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Result is the optional "Dbg" prefix, "n/a", a table string and
                // Constants.ClientVersion joined without separators.
                if (IsDebugBuild())
                {
                    builder.Append("Dbg");
                }

                builder.Append("n/a");
                builder.Append(StringTable.Get(-1558468510));
                builder.Append(Constants.ClientVersion);

                return builder.ToString();
            }
        }

        private static bool IsDebugBuild()
        {
            return !typeof(SessionController).Name.Contains("Memory");
        }


        /// <summary>
        /// Gets the version for the PridavexClient.
        /// </summary>
        public static Version ApiVersion
        {
            get
            {
                // Parsed on every access. A ClientVersion string that Version cannot parse throws
                // here.
                return new Version(Constants.ClientVersion);
            }
        }


        /// <summary>
        /// Gets the platform.
        /// </summary>
        public static string ApiPlatform
        {
            get
            {
                return Constants.ClientPlatform;
            }
        }


        #region Public Timeout interface

        /// <summary>
        /// Gets and sets the timeout for any requested network operations.
        /// </summary>
        public int Timeout
        {
            get
            {
                return this.GameConnection.Timeout;
            }
            set
            {
                // The value is in milliseconds and is logged in seconds, e.g. 45000 as "Timeout
                // set to 45 seconds". Unlike the constructor, zero or negative is not replaced by
                // the 30000 default. Only a changed value is written and logged.
                if (value != this.GameConnection.Timeout)
                {
                    this.GameConnection.Timeout = value;
                    Log.WriteInfo("Timeout set to " + value / (double) 1000 + " seconds");
                }
            }
        }

        #endregion

        #region Tag Support

        /// <summary>
        /// Gets and sets a tag used to associate this PridavexClient with arbitrary data.
        /// </summary>
        /// <remarks>
        /// The Pridavex SDK does not use the tag; you can use it as needed.
        /// </remarks>
        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        #endregion

        #region Service Getters

        /// <summary>
        /// Gets the session.
        /// </summary>
        public Session Session
        {
            get
            {
                return this.session;
            }
        }


        private void SetSession(Session session)
        {
            this.session = session;
        }

        /// <summary>
        /// Gets the award provider.
        /// </summary>
        public AwardList AwardList
        {
            get
            {
                // Comes from the achievement list, so it is the stored award list whenever one was
                // loaded.
                return this.AchievementList.AwardList;
            }
        }


        /// <summary>
        /// Gets the achievement list.
        /// </summary>
        public AchievementList AchievementList
        {
            get
            {
                return this.achievementList;
            }
        }

        private void SetAchievementList(AchievementList achievementList)
        {
            this.achievementList = achievementList;
        }

        /// <summary>
        /// Gets the GameItemList.
        /// </summary>
        public GameItemList GameItemList
        {
            get
            {
                return this.gameItemList;
            }
        }

        private void SetGameItemList(GameItemList gameItemList)
        {
            this.gameItemList = gameItemList;
        }

        /// <summary>
        /// Gets the PaymentList.
        /// </summary>
        public PaymentList PaymentList
        {
            get
            {
                return this.paymentList;
            }
        }

        private void SetPaymentList(PaymentList paymentList)
        {
            this.paymentList = paymentList;
        }

        /// <summary>
        /// Gets the game.
        /// </summary>
        public Game Game
        {
            get
            {
                return this.Session.GetGame();
            }
        }


        /// <summary>
        /// Gets the status of the client.
        /// </summary>
        public PridavexClientStatus Status
        {
            get
            {
                return this.status;
            }
        }


        internal ScoreSubmitQueue ScoreSubmitQueue
        {
            get
            {
                return this.scoreSubmitQueue;
            }
        }

        private void SetScoreSubmitQueue(ScoreSubmitQueue scoreSubmitQueue)
        {
            this.scoreSubmitQueue = scoreSubmitQueue;
        }


        internal ScoreList ScoreList
        {
            get
            {
                return this.scoreList;
            }
        }

        private void SetScoreList(ScoreList scoreList)
        {
            this.scoreList = scoreList;
        }


        /// <summary>
        /// Gets the list of scores that failed submission, which has not yet been resubmitted or cleared.
        /// </summary>
        public Score[] FailedScores
        {
            get
            {
                return this.ScoreList.GetScores();
            }
        }


        internal IGameConnection GameConnection
        {
            get
            {
                return this.gameConnection;
            }
        }

        private void SetGameConnection(IGameConnection gameConnection)
        {
            this.gameConnection = gameConnection;
        }

        #endregion

        #region Controller Getters

        /// <summary>
        /// Creates a controller for all sessions.
        /// </summary>
        /// <returns>A new session controller.</returns>
        public ISessionController CreateSessionController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new SessionController(this));
        }


        /// <summary>
        /// Creates a controller for games that are used with session.
        /// </summary>
        /// <returns>A new client game controller.</returns>
        public IGameController CreateGameController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ClientGameController(this));
        }


        /// <summary>
        /// Creates a controller for games.
        /// </summary>
        /// <returns>A new client game controller.</returns>
        public IGamesController CreateGamesController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ClientGameListController(this));
        }

        /// <summary>
        /// Creates a controller for game items.
        /// </summary>
        /// <returns>A new client game item controller.</returns>
        public IGameItemsController CreateGameItemsController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ClientGameItemListController(this));
        }

        /// <summary>
        /// Creates a controller for a specific game item.
        /// </summary>
        /// <returns>A new client game item controller.</returns>
        public IGameItemController CreateGameItemController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ClientGameItemController(this));
        }

        /// <summary>
        /// Creates a controller for scores.
        /// </summary>
        /// <returns>A new score controller.</returns>
        public IScoresController CreateScoresController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ScoreSearchController(this));
        }

        /// <summary>
        /// Creates a provider for score highscore ladder.
        /// </summary>
        /// <returns>A new score service provider.</returns>
        public IScoreSearchListProvider CreateScoreSearchListProvider()
        {
            this.EnsureNotDisposed();
            // Returns the shared Session, not a new object, and raises no ControllerCreated. Every
            // call returns the same instance.
            return this.Session;
        }


        /// <summary>
        /// Creates a controller for activity logs.
        /// </summary>
        /// <returns>A new activity log controller.</returns>
        public IActivitiesController CreateActivitiesController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ActivitiesController(this));
        }


        /// <summary>
        /// Creates a controller for scores, mode dependent.
        /// </summary>
        /// <returns>A new ranking controller.</returns>
        public IRankingController CreateRankingController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new RankingController(this));
        }


        /// <summary>
        /// Creates a controller for scores.
        /// </summary>
        /// <returns>A new score controller.</returns>
        public IScoreController CreateScoreController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ScoreController(this));
        }


        /// <summary>
        /// Instantiates a user list controller with the specified user.
        /// </summary>
        /// <returns>A new user list controller.</returns>
        public IUsersController CreateUsersController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new UserListController(this));
        }


        /// <summary>
        /// Instantiates a user controller.
        /// </summary>
        /// <returns>A new user controller.</returns>
        public IUserController CreateUserController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new UserController(this));
        }


        /// <summary>
        /// Instantiates a device request controller.
        /// </summary>
        /// <returns>A new device request controller.</returns>
        internal IRequestTracker CreateDeviceRequestController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new DeviceRequestController(this));
        }


        /// <summary>
        /// Instantiates a Controller to manage the Challenges in which the current Contender is involved
        /// </summary>
        /// <returns>A new challenge controller.</returns>
        public IChallengeController CreateChallengeController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ChallengeController(this));
        }

        /// <summary>
        /// Instantiates a Controller to manage a list of Challenges, auxillary.
        /// </summary>
        /// <returns>A new challenges controller.</returns>
        public IChallengesController CreateChallengesController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new ChallengesController(this));
        }

        /// <summary>
        /// Instantiates a Controller to manage incoming achievement.
        /// </summary>
        /// <returns>A new incoming achievement controller.</returns>
        public IAchievementController CreateAchievementController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new AchievementController(this));
        }

        /// <summary>
        /// Instantiates a Controller to manage a list of achievements.
        /// </summary>
        /// <returns>A new achievements controller.</returns>
        public IAchievementsController CreateAchievementsController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new AchievementsController(this));
        }

        /// <summary>
        /// Instantiates a Controller to manage the incoming and outgoing messages (from server, to contestant).
        /// </summary>
        /// <returns>A new message controller.</returns>
        public IMessageController CreateMessageController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new MessageController(this));
        }


        /// <summary>
        /// Instantiates a Controller to manage social networks.
        /// </summary>
        /// <returns>A new social network controller.</returns>
        public ISocialNetworkController CreateSocialNetworkController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new SocialAuthController(this));
        }

        /// <summary>
        /// Gets the provider for social networks.
        /// </summary>
        /// <returns>The social network provider.</returns>
        public ISocialNetworkProvider CreateSocialNetworkProvider()
        {
            this.EnsureNotDisposed();
            // Same shared Session as CreateScoreSearchListProvider; no ControllerCreated is
            // raised.
            return this.Session;
        }

        /// <summary>
        /// Instantiates a Controller to manage the news feed.
        /// </summary>
        /// <returns>A new news feed controller.</returns>
        public INewsFeedController CreateNewsFeedController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new NewsFeedController(this));
        }


        /// <summary>
        /// Instantiate a payment method controller.
        /// </summary>
        /// <returns>A new payment methods controller.</returns>
        public IPaymentMethodsController CreatePaymentMethodsController()
        {
            this.EnsureNotDisposed();
            return this.RaiseControllerCreated(new PaymentMethodsController(this));
        }

        /// <summary>
        /// Instantiate a payment method controller for specific payment method.
        /// </summary>
        /// <returns>A new payment provider controller.</returns>
        public IPaymentProviderController CreatePaymentProviderController(PaymentMethod paymentMethod)
        {
            this.EnsureNotDisposed();

            // Three distinct failures: a null method, a method without a PaymentProvider, and a
            // provider that yields no controller.
            if (paymentMethod == null)
            {
                throw new ArgumentNullException("paymentMethod");
            }
            else if (paymentMethod.PaymentProvider == null)
            {
                throw new ArgumentOutOfRangeException("paymentMethod", Constants.ClientPaymentProviderMissing);
            }

            // The controller comes from the payment method itself. A method that has a provider
            // but returns no controller is reported as unsupported.
            IPaymentProviderController controller = paymentMethod.GetController(this);

            if (controller == null)
            {
                throw new ArgumentOutOfRangeException("paymentMethod", Constants.ClientPaymentProviderNotSupported);
            }
            else
            {
                // return the specific request controller
                return this.RaiseControllerCreated<IPaymentProviderController>(controller);
            }
        }

        #endregion

        #region API

        /// <summary>
        /// <see cref="Pridavex.GarneMex.API.IEventDispatcher.UpdateDispatcher(IEventDispatcher)"/>
        /// </summary>
        /// <param name="dispatcher"><see cref="Pridavex.GarneMex.API.IEventDispatcher.UpdateDispatcher(IEventDispatcher)"/></param>
        public void UpdateDispatcher(IEventDispatcher dispatcher)
        {
            // Rejecting null keeps Invoke from dereferencing a null dispatcher after construction.
            if (dispatcher == null)
            {
                throw new ArgumentNullException(Constants.DispatcherParameterName);
            }

            // make sure we do not end up in a circular reference 
            if (dispatcher is PridavexClient)
            {
                throw new ArgumentException(Constants.ClientCircularReference, Constants.DispatcherParameterName);
            }

            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Uses the dispatcher of the given dependency object for event notification.
        /// </summary>
        /// <param name="dependencyObject">The dependency object whose dispatcher is used.</param>
        public void UpdateDispatcher(System.Windows.DependencyObject dependencyObject)
        {
            this.UpdateDispatcher(DispatcherFactory.CreateInstance(dependencyObject));
        }

        /// <summary>
        /// Uses the given dispatcher for event notification.
        /// </summary>
        /// <param name="dispatcher">The dispatcher to use.</param>
        public void UpdateDispatcher(System.Windows.Threading.Dispatcher dispatcher)
        {
            this.UpdateDispatcher(DispatcherFactory.CreateInstance(dispatcher));
        }


        #endregion

        #region Private Dispatch

        /// <summary>
        /// Exceptions from the dispatcher or the callback are logged and swallowed. Unlike event
        /// handlers, plain callbacks never raise UnexpectedExceptionUnhandled.
        /// </summary>
        void IEventDispatcher.Invoke(ActionCallback callback)
        {
            try
            {
                this.dispatcher.Invoke(callback);
            }
            catch (System.Exception exception)
            {
                Log.WriteInfo(exception);
            }
        }

        void IEventDispatcher.Invoke<T>(T callback, Action<T> action)
        {
            try
            {
                this.dispatcher.Invoke(callback, action);
            }
            catch (System.Exception exception)
            {
                Log.WriteInfo(exception);
            }
        }

        void IEventDispatcher.Invoke<T>(EventHandler<T> eventHandler, object sender, T eventArgs)
        {
            this.InvokeEventHandler(eventHandler, sender, eventArgs);
        }

        /// <summary>
        /// A throwing handler is logged and reported through UnexpectedExceptionUnhandled. The
        /// controller passed there is sender as IRequestController, which is null for every event
        /// this class raises with itself as sender.
        /// </summary>
        internal void InvokeEventHandler<T>(EventHandler<T> eventHandler, object sender, T eventArgs) where T : EventArgs
        {
            try
            {
                this.dispatcher.Invoke(eventHandler, sender, eventArgs);
            }
            catch (Exception exception)
            {
                Log.WriteInfo(exception);

                // fire unhandled exception with sender as controller
                this.RaiseUnexpectedExceptionUnhandled(sender as IRequestController, exception);
            }
        }

        #endregion

        /// <summary>
        /// Logged even after disposal. It drops the connection and clears the credentials and the
        /// device on the connection's session.
        /// </summary>
        internal void OnAppStatusOff()
        {
            Log.WriteInfo("App.Status -> off");

            if (this.IsDisposed)
            {
                return;
            }

            if (this.GameConnection.HasConnection())
            {
                this.GameConnection.AbandonConnection();
            }

            // reset the stored credentials
            this.GameConnection.GetSession().SaveCredentials(null, null);

            // reset the device
            this.GameConnection.GetSession().SetDevice(null);
        }

        internal void RegisterDevice(RequestBase parentController)
        {
            // GameConnection is checked before EnsureNotDisposed because Dispose clears both.
            // Either way the caller gets an ObjectDisposedException.
            if (parentController == null)
            {
                throw new ArgumentNullException("parentController");
            }
            else if (this.GameConnection == null)
            {
                throw new ObjectDisposedException("PridavexClient", Constants.ClientHasBeenDisposed);
            }

            this.EnsureNotDisposed();

            // check if the device is already registered
            if (this.Session.Status != SessionStatus.Authenticating && this.Session.Status != SessionStatus.Authenticated)
            {
                // A ConnectGameRequest parent gets no chain and no handlers. It is only queued at
                // the end of this method, and the session status is left unchanged.
                if (!(parentController is ConnectGameRequest))
                {
                    NotifyingRequest licenseRequest = null;

                    if (!this.Session.IsLicenseAccepted)
                    {
                        // The licence step is added whenever the licence is not yet accepted.
                        // Without a subscriber to LicenseRequiresAcceptance it still waits, until
                        // Accept or Reject is called on the ILicenseGuard from GetService.
                        licenseRequest = new NotifyingRequest(this.GameConnection);
                        licenseRequest.AddCompleted(new EventHandler<EventArgs>(OnLicenseAcceptanceCompletion));
                        licenseRequest.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));
                        if (this.LicenseRequiresAcceptance == null)
                        {
                            Log.WriteInfo("License needs to be accepted; but SLLicenseguard is not assigned. Waiting for onLicenseNeedsAcceptance callback installed.");
                        }
                    }

                    // construct the request stack
                    ConnectGameRequest connectRequest = new ConnectGameRequest(this.Game, this.GameConnection);
                    connectRequest.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));

                    if (licenseRequest != null)
                    {
                        connectRequest.AddSubtask((ICollectionNode) licenseRequest);
                    }

                    DeviceRequest deviceRequest = new DeviceRequest(this.Game, this.Session.Device, this.GameConnection);
                    deviceRequest.AddSubtask(connectRequest);
                    deviceRequest.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));

                    DeviceUpdateRequest updateRequest = new DeviceUpdateRequest(this.Game, this.Session.Device, this.Session.Device, this.GameConnection);
                    updateRequest.AddSubtask(deviceRequest);
                    updateRequest.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));
                    updateRequest.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnDeviceUpdateStateChanged));

                    AuthenticationData authentication = parentController as AuthenticationData;
                    if (authentication != null)
                    {
                        // Index 0 puts registration ahead of the parent's own work.
                        authentication.Insert(0, updateRequest); // insert at first position
                        authentication.AddStateChangedHandler(new EventHandler<CollectionEventArgs>(OnAuthenticationCompleted));
                        authentication.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));
                    }
                    else
                    {
                        // A parent that is not AuthenticationData gets a separate
                        // AuthenticationData carrying the stack. That request is queued here,
                        // before the parent itself is queued at the end of this method.
                        authentication = new AuthenticationData(this.Game, this.Session, this.GameConnection);
                        authentication.AddSubtask(updateRequest);
                        authentication.AddStateChangedHandler(new EventHandler<CollectionEventArgs>(OnAuthenticationCompleted));
                        authentication.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));

                        Log.WriteInfo("CreateDevice received another parent than IInitializeRequestController");

                        // queue the authentication request
                        this.requestQueue.Enqueue(authentication);
                    }

                    // Set only after the stack is in place. From here until it succeeds or fails,
                    // further calls skip building another stack.
                    this.Session.SetStatus(SessionStatus.Authenticating);
                }
            }
            else
            {
                // Already authenticating or authenticated, so no stack is built. On success,
                // OnRequestStateChanged renews the session expiration.
                AuthenticationData authentication = parentController as AuthenticationData;
                if (authentication != null)
                {
                    authentication.AddStateChangedHandler(new EventHandler<CollectionEventArgs>(OnAuthenticationCompleted));
                }
                parentController.AddStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRequestStateChanged));
            }

            Log.WriteInfo(String.Concat("Device Created for REST Controller : '", parentController.GetLogName()));

            // queue the request
            this.requestQueue.Enqueue(parentController);
        }

        private void OnRequestStateChanged(object sender, DeviceRequestEventArgs eventArgs)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Runs once per finished request: it detaches itself, and only a successful request
            // extends the session's current expiration.
            if (eventArgs.IsFinished())
            {
                // unregister the callback
                eventArgs.GetChangedRequest().RemoveStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRequestStateChanged));

                if (eventArgs.GetState() == RequestState.FinishedWithSuccess)
                {
                    this.Session.RenewCurrentExpiration();
                }
            }
        }

        /// <summary>
        /// Attached only to AuthenticationData in RegisterDevice; the cast below depends on that.
        /// </summary>
        private void OnAuthenticationCompleted(object sender, CollectionEventArgs eventArgs)
        {
            if (IsDisposed)
            {
                return;
            }

            if (eventArgs.IsFinished())
            {
                AuthenticationData authentication = (AuthenticationData) eventArgs.GetRequest();
                authentication.RemoveStateChangedHandler(new EventHandler<CollectionEventArgs>(OnAuthenticationCompleted));

                if (eventArgs.GetState() == RequestState.FinishedWithSuccess)
                {
                    // On success the session takes its credentials from the finished
                    // authentication.
                    this.Session.ApplyAuthentication(authentication);
                }
            }
        }

        /// <summary>
        /// Detaches before raising, so the licence prompt is raised once per licence request.
        /// </summary>
        private void OnLicenseAcceptanceCompletion(object sender, EventArgs eventArgs)
        {
            NotifyingRequest licenseRequest = (NotifyingRequest) sender;

            // cleanup
            licenseRequest.RemoveCompleted(new EventHandler<EventArgs>(OnLicenseAcceptanceCompletion));

            this.InvokeEventHandler<LicenseGuardEventArgs>(this.LicenseRequiresAcceptance, this, new LicenseGuardEventArgs(this.Session, new LicenseGuard(this)));
        }


        private void OnRegistrationStateChanged(object sender, DeviceRequestEventArgs eventArgs)
        {
            if (IsDisposed)
            {
                return;
            }

            if (eventArgs.IsFinished())
            {
                // Detaches itself once the element finishes, so each element reports its final
                // state only once. The failure handling below still runs for that final state.
                eventArgs.GetChangedRequest().RemoveStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnRegistrationStateChanged));
            }

            // Failure or cancellation of any stack element drops the connection, forgets the
            // credentials and expires the session.
            if (eventArgs.GetState() == RequestState.FinishedWithFailure || eventArgs.GetState() == RequestState.FinishedWithCancel)
            {
                if (this.GameConnection.HasConnection())
                {
                    this.GameConnection.AbandonConnection();
                }

                this.Session.SaveCredentials(null, null);

                // only for subsequent calls -- mark the session as expired
                this.Session.SetStatus(SessionStatus.Expired);

                if (this.requestQueue != null)
                {
                    // A cancellation is passed on unchanged. Any other failure is wrapped as an
                    // AuthenticationError with ErrorCode.RegistrationFailed, keeping the original
                    // error inside.
                    if (eventArgs.GetChangedRequest().GetLastError().Status == StatusCode.RequestCancelled)
                    {
                        this.requestQueue.CancelAll(eventArgs.GetChangedRequest().GetLastError());
                        return;
                    }

                    this.requestQueue.CancelAll(new PridavexError(
                        Constants.ClientRegistrationFailed, 
                        StatusCode.AuthenticationError, 
                        ErrorCode.RegistrationFailed, 
                        eventArgs.GetChangedRequest().GetLastError()));
                }
            }
        }


        private void OnDeviceUpdateStateChanged(object sender, CollectionEventArgs eventArgs)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Only a successful update unregisters this handler and stores the device returned by
            // the request on the session.
            if (eventArgs.GetState() == RequestState.FinishedWithSuccess)
            {
                DeviceUpdateRequest request = (DeviceUpdateRequest) eventArgs.GetRequest();

                // unregister the callback
                request.RemoveStateChangedHandler(new EventHandler<DeviceRequestEventArgs>(OnDeviceUpdateStateChanged));

                // store the updated device
                this.Session.SetDevice(request.GetDevice());
            }
        }

        private void OnSessionDeviceChanged(object sender, SessionDeviceChangedEventArgs eventArgs)
        {
            // DeviceCreated fires only on the transition into DeviceState.Created. Both devices
            // must be non-null and the old one not yet Created, so setting a device from null or
            // replacing an already created device raises nothing.
            if (eventArgs.OldDevice() != null && eventArgs.NewDevice() != null && eventArgs.OldDevice().GetState() != DeviceState.Created && eventArgs.NewDevice().GetState() == DeviceState.Created)
            {
                Log.WriteInfo(StringTable.Get(-1558454423));
                this.InvokeEventHandler<DeviceCreatedEventArgs>(this.DeviceCreated, this, new DeviceCreatedEventArgs(this, this.Session.Device));
            }
        }

        internal void AddPayment(IUserSession payment)
        {
            if (payment == null)
            {
                throw new ArgumentNullException(StringTable.Get(-1558467185));
            }

            this.PaymentList.AddPayment(payment);
        }


        /// <summary>
        /// Unlike a plain disconnect, a data failure also drops the connection and forgets the
        /// credentials. The expiration is invalidated rather than the status set to Expired as
        /// after a registration failure. Pending requests then fail with "Session expired".
        /// </summary>
        private void OnConnectionDataFailed(object sender, ConnectionArgs eventArgs)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // Log line parts: table text, the status as its number, table text, the status name,
            // the optional message with a table-text prefix, and closing table text. A null or
            // empty message contributes an empty string.
            object[] @params = new Object[6];
            @params[0] = StringTable.Get(-1558454438);
            @params[1] = (int) eventArgs.GetStatus();
            @params[2] = StringTable.Get(-1558454297);
            @params[3] = eventArgs.GetStatus();
            @params[4] = String.IsNullOrEmpty(eventArgs.GetMessage()) ? String.Empty : String.Concat(StringTable.Get(-1558475258), eventArgs.GetMessage());
            @params[5] = StringTable.Get(-1558454291);
            Log.WriteInfo(String.Concat(@params));

            if (this.GameConnection.HasConnection())
            {
                this.GameConnection.AbandonConnection();
            }

            this.Session.SaveCredentials(null, null);

            // invalidate session
            this.Session.InvalidateExpiration();

            if (this.requestQueue != null)
            {
                this.requestQueue.CancelAll(new PridavexError("Session expired", eventArgs.GetStatus()));
            }
        }

        /// <summary>
        /// Keeps the credentials and the connection. It only invalidates the expiration and fails
        /// pending requests with ClientConnectionLost as an AuthenticationError.
        /// </summary>
        private void OnConnectionDisconnected(object sender, ConnectionArgs eventArgs)
        {
            if (this.IsDisposed)
            {
                return;
            }

            Log.WriteInfo(StringTable.Get(-1558455234));

            // invalidate session
            this.Session.InvalidateExpiration();

            if (this.requestQueue != null)
            {
                this.requestQueue.CancelAll(new PridavexError(Constants.ClientConnectionLost, StatusCode.AuthenticationError));
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PridavexClient()
        {
            // Dispose(false) does no work; cleanup runs only on Dispose or Close.
            this.Dispose(false);
        }


        #region Disposable interface

        /// <summary>
        /// Release any memory held by this object. The instance can no longer be used once it has been disposed --
        /// doing so will result in an <see cref="System.ObjectDisposedException"/>. This method is automatically called when the game shuts-down or exits.
        /// Subsequent use of the PridavexClient will result in a System.ObjectDisposedException exception.
        /// <para>
        /// This method will disconnect you. 
        /// </para>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            // Take yourself off of the finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Like <see cref="Pridavex.GarneMex.API.PridavexClient.Dispose()"/> we irreversibly clears all data of and releases all resources hold by this instance of the <see cref="Pridavex.GarneMex.API.PridavexClient"/>.
        /// <para>
        /// This method will disconnect you.
        /// </para>
        /// </summary>
        public void Close()
        {
            // Close does not call GC.SuppressFinalize. The finalizer then runs Dispose(false),
            // which does nothing.
            this.Dispose(true);
        }

        /// <summary>
        /// Gets IsDisposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this.requestQueue == null;
            }
        }

        /// <summary>
        /// Gets IsProcessing.
        /// </summary>
        public bool IsProcessing 
        {
            get
            {
                return this.isProcessing;
            }
            // The setter is public. ProcessingChanged is raised through the dispatcher only when
            // the value actually changes, so repeated busy or idle notifications collapse into one
            // event.
            set 
            {
                if (this.isProcessing != value)
                {
                    this.isProcessing = value;

                    this.InvokeEventHandler(this.ProcessingChanged, this, EventArgs.Empty);
                }
            }
        }

        private void EnsureNotDisposed()
        {
            if (this.IsDisposed)
            {
                // The exception message is the game's string form.
                throw new ObjectDisposedException(this.Game.ToString());
            }
        }

        /// <summary>
        /// All work is guarded by disposing, so the finalizer path (false) releases nothing. Order
        /// matters: the error handler is detached first, pending requests are then cancelled, and
        /// requestQueue is nulled last, which flips IsDisposed to true so every handler still
        /// attached returns early from then on.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.status.UnsubscribeNetworkStatus();

                if (this.requestQueue != null)
                {
                    // Detached first so the cancellations issued next are not routed back through
                    // this handler.
                    this.requestQueue.RemoveTaskFailedHandler(new EventHandler<ProgressEventArgs>(OnRequestControllerRequestError));

                    // at this point, all queued requests must be cancelled
                    this.requestQueue.CancelAll(new PridavexError(String.Empty, StatusCode.RequestCancelled));

                    this.requestQueue.Stop(false);

                    // This assignment is the disposed flag. IsDisposed reads requestQueue == null,
                    // and the controller factories, RegisterDevice and the connection handlers all
                    // depend on it.
                    this.requestQueue = null;
                }

                if (this.GameConnection != null)
                {
                    // -= with a new delegate removes the earlier subscription, because delegates
                    // to the same method on the same instance compare equal.
                    this.GameConnection.DataFailed -= new EventHandler<ConnectionArgs>(OnConnectionDataFailed);
                    this.GameConnection.Disconnected -= new EventHandler<ConnectionArgs>(OnConnectionDisconnected);

                    this.GameConnection.Dispose();

                    this.SetGameConnection(null);
                }

                Log.WriteInfo("PridavexClient " + this.Game + " disposed");

                // Dispose does not clear the session, so the game is still reachable here.
                this.Session.GetGame().ReleaseIcon();
            }
        }

        #endregion

        /// <summary>
        /// Clears the list of scores that failed submission.
        /// </summary>
        public void ClearFailedScores()
        {
            // No disposal check; Dispose leaves the score list in place.
            this.ScoreList.Clear();
        }

        #region IServiceProviderExt
        /// <summary>
        /// <see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type)"/>
        /// </summary>
        /// <param name="serviceType"><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type)"/></param>
        /// <returns><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type)"/></returns>
        public object GetService(Type serviceType)
        {
            return this.GetService(serviceType, null);
        }


        /// <summary>
        /// <see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type, object)"/>
        /// </summary>
        /// <param name="serviceType"><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type, object)"/></param>
        /// <param name="arg"><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type, object)"/></param>
        /// <returns><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService(System.Type, object)"/></returns>
        public object GetService(Type serviceType, object arg)
        {
            // Unknown types yield null rather than an exception. Several types share a factory:
            // IScoreProvider gives a score controller, IStakeProvider a challenge controller, and
            // the three provider interfaces give the Session. Controller entries throw
            // ObjectDisposedException after Dispose; the Session, self and LicenseGuard entries do
            // not check.
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (serviceType == typeof(IGamesController))
            {
                return this.CreateGamesController();
            }
            else if (serviceType == typeof(IGameController))
            {
                return this.CreateGameController();
            }
            else if (serviceType == typeof(IGameItemsController))
            {
                return this.CreateGameItemsController();
            }
            else if (serviceType == typeof(IGameItemController))
            {
                return this.CreateGameItemController();
            }
            else if (serviceType == typeof(ISessionController))
            {
                return this.CreateSessionController();
            }
            else if (serviceType == typeof(IScoresController))
            {
                return this.CreateScoresController();
            }
            else if (serviceType == typeof(IScoreController) || serviceType == typeof(IScoreProvider))
            {
                return this.CreateScoreController();
            }
            else if (serviceType == typeof(IActivitiesController))
            {
                return this.CreateActivitiesController();
            }
            else if (serviceType == typeof(IRankingController))
            {
                return this.CreateRankingController();
            }
            else if (serviceType == typeof(IUsersController))
            {
                return this.CreateUsersController();
            }
            else if (serviceType == typeof(IUserController))
            {
                return this.CreateUserController();
            }
            else if (serviceType == typeof(IRequestTracker))
            {
                // IRequestTracker is the public route to the internal device request controller.
                return this.CreateDeviceRequestController();
            }
            else if (serviceType == typeof(IChallengeController) || serviceType == typeof(IStakeProvider))
            {
                return this.CreateChallengeController();
            }
            else if (serviceType == typeof(IChallengesController))
            {
                return this.CreateChallengesController();
            }
            else if (serviceType == typeof(ISocialNetworkController))
            {
                return this.CreateSocialNetworkController();
            }
            else if (serviceType == typeof(IAchievementController))
            {
                return this.CreateAchievementController();
            }
            else if (serviceType == typeof(IAchievementsController))
            {
                return this.CreateAchievementsController();
            }
            else if (serviceType == typeof(IMessageController))
            {
                return this.CreateMessageController();
            }
            else if (serviceType == typeof(INewsFeedController))
            {
                return this.CreateNewsFeedController();
            }
            else if (serviceType == typeof(IPaymentMethodsController))
            {
                return this.CreatePaymentMethodsController();
            }
            else if (serviceType == typeof(IPaymentProviderController))
            {
                // An arg that is not a PaymentMethod becomes null and ends in
                // ArgumentNullException.
                return this.CreatePaymentProviderController(arg as PaymentMethod);
            }
            else if (serviceType == typeof(IScoreSearchListProvider) || serviceType == typeof(ISocialNetworkProvider) || serviceType == typeof(IHttpProvider))
            {
                return this.Session;
            }

            else if (serviceType == typeof(IEventDispatcher))
            {
                return this;
            }

            else if (serviceType == typeof(System.IServiceProvider) || serviceType == typeof(IServiceProviderExt))
            {
                return this;
            }

            else if (serviceType == typeof(PridavexClient))
            {
                return this;
            }

            else if (serviceType == typeof(ILicenseGuard))
            {
                // A new LicenseGuard on every call.
                return new LicenseGuard(this);
            }

            else if (serviceType == typeof(ILogProvider))
            {
                // A null arg passes null to LogProvider; anything else is passed as its
                // ToString().
                return new LogProvider(arg != null ? arg.ToString() : null);
            }
            
            return null;
        }

        /// <summary>
        /// <see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService<TController>"/>
        /// </summary>
        /// <typeparam name="TController"></typeparam>
        /// <returns><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService<TController>"/></returns>
        public TController GetService<TController>() where TController : class, IRequestController
        {
            // Returns null both for an unmapped type and for a result that is not a TController.
            return GetService(typeof(TController)) as TController;
        }


        /// <summary>
        /// <see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService<TController>"/>
        /// </summary>
        /// <param name="arg"><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService<TController>"/></param>
        /// <typeparam name="TController"><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService<TController>"/></typeparam>
        /// <returns><see cref="Pridavex.GarneMex.API.IServiceProviderExt.GetService<TController>"/></returns>
        public TController GetService<TController>(object arg) where TController : class, IRequestController
        {
            return GetService(typeof(TController), arg) as TController;
        }

        #endregion


        /// <summary>
        /// ControllerCreated is raised before the controller is returned, so subscribers see it
        /// before the caller does. A throwing subscriber is caught in InvokeEventHandler and does
        /// not stop creation.
        /// </summary>
        private TController RaiseControllerCreated<TController>(TController controller) where TController : class, IRequestController
        {
            this.InvokeEventHandler<RequestControllerEventArgs<IRequestController>>(
                this.ControllerCreated,
                this,
                new RequestControllerEventArgs<IRequestController>(controller));

            return controller;
        }

        private void RaiseUnexpectedExceptionUnhandled(IRequestController controller, Exception exception)
        {
            this.InvokeEventHandler<UnexpectedExceptionEventArgs>(
                this.UnexpectedExceptionUnhandled, 
                this, 
                new UnexpectedExceptionEventArgs(this, controller, exception));
        }

        /// <summary>
        /// Records acceptance on the session even when no licence request is running. The queue's
        /// active request is resumed only if it is a NotifyingRequest. Requires a live client,
        /// since requestQueue is null after Dispose.
        /// </summary>
        internal void RaiseLicenseAccepted()
        {
            this.Session.SetLicenseAccepted(true);

            NotifyingRequest licenseRequest = this.requestQueue.GetActiveRequest() as NotifyingRequest;
            if (licenseRequest != null)
            {
                licenseRequest.OnTermsAccepted();
            }
        }

        /// <summary>
        /// Mirrors RaiseLicenseAccepted, but stores false and cancels the waiting licence request.
        /// </summary>
        internal void RaiseLicenseRejected()
        {
            this.Session.SetLicenseAccepted(false);

            NotifyingRequest licenseRequest = this.requestQueue.GetActiveRequest() as NotifyingRequest;
            if (licenseRequest != null)
            {
                licenseRequest.OnTermsCancelled();
            }
        }
    }
}
