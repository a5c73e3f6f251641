/*
 * Holds one client session's state: expiry and status, client credentials, game, device, user,
 * challenge, balance, stake amounts, score search lists, social network connections and HTTP
 * endpoints, and exposes it through several provider interfaces. The setters for game, user,
 * device, challenge, balance and license share one pattern: ignore unchanged input, assign,
 * persist through Save to EncryptedFileStore, then raise the matching event through the event
 * dispatcher. Save writes only while _saveEnabled is true. That flag starts false, and only
 * ApplyAuthentication and RestoreState switch it on, each turning it off around a batch of
 * setters. Serialize and RestoreState use the same property keys, so a saved session can be read
 * back.
 */
namespace Pridavex.GarneMex.API.Model {

  using Pridavex.GarneMex.API;
  using System;
  using System.Collections.Generic;
  using System.Text;
  using System.Threading;

  /// <summary>
  /// Represents the current session.
  /// </summary>
  /// <remarks>
  /// <para>An instance of Session represents the current session. Only one instance of a Pridavex session can be active at any point of time.</para>
  /// <para>The session object stores account and authentication informations that are essential for a client. Therefore the session object is accessible via the client object.
  /// It is also passed as an argument to most request controllers.</para>
  /// </remarks>
  public sealed class Session : IJsonSerializable, IHttpProvider, IScoreSearchListProvider, ISocialNetworkProvider, IStakeProvider {

    private readonly ScoreSearchList _globalList;
    private readonly ScoreSearchList _last24hTimeList;
    private readonly ScoreSearchList _friendsList;
    private readonly ScoreSearchList _nationalityList;
    /// <summary>
    /// Same instances as the four fields above, ordered global, friends, last 24 hours,
    /// nationality; GetScoreSearchLists returns this array itself, not a copy.
    /// </summary>
    private readonly ScoreSearchList[] _defaultLists;
    private readonly IEventDispatcher _eventDispatcher;
    private readonly ImageSourceConverter _socialNetworkController;
    /// <summary>
    /// Null until SetSocialNetworkConnections runs; FindSocialNetworkInfo and Serialize both treat
    /// null as having no connections.
    /// </summary>
    private IEnumerable<SocialNetworkConnection> _socialProvidersInfo;
    private readonly PaymentMethodFactory _paymentMethodFactory;
    private GameDescriptor _game;
    private Device _device;
    private User _user;
    private Challenge _challenge;
    /// <summary>
    /// Moment the session stops being valid; DateTime.MinValue means already expired, which the
    /// Status getter turns into SessionStatus.Expired.
    /// </summary>
    private DateTime _expires;
    private SessionStatus _status;
    private Money _balance;
    /// <summary>
    /// Cached result of GetStakes for the current balance; null means it must be recomputed, and
    /// SetBalance resets it to null.
    /// </summary>
    private Money[] _stakes;
    /// <summary>
    /// Three stake tiers that GetStakes picks from by balance size, built once by InitStakes with
    /// the currency of the game at construction time.
    /// </summary>
    private Money[][] _mapping;
    private bool _licenseAccepted;
    /// <summary>
    /// Gate for Save; false by default.
    /// </summary>
    private bool _saveEnabled;
    /// <summary>
    /// Backing delegate for device-change handlers, changed through the Interlocked loops below and
    /// invoked only by SetDevice.
    /// </summary>
    private EventHandler<SessionDeviceChangedEventArgs> _deviceChanged;
    private TimeSpan _expirationPeriod;
    private string _clientId;
    private string _clientToken;
    private string _authenticationName;
    private string _authenticationSecret;
    private string[] _localeNames;
    private IHttpConfiguration _mainEndpoint;
    private IHttpConfiguration _fallbackEndpoint;
    private IHttpConfiguration _statsEndpoint;
    private IHttpConfiguration _requestEndpoint;
    private object _tag;

    /// <summary>
    /// Order matters here: _game must be assigned before the zero balance and the stake tiers,
    /// because Currency reads _game, so a null game fails at that point.
    /// </summary>
    internal Session(IEventDispatcher eventDispatcher, IHttpConfiguration mainEndpoint, IHttpConfiguration fallbackEndpoint, IHttpConfiguration statsEndpoint, IHttpConfiguration requestEndpoint, GameDescriptor game) {
      _globalList = new ScoreSearchList(StringTable.Get(-1558469048), ScoreSearchListTimeScope.Global, ScoreSearchListCountryScope.None, ScoreSearchListSocialScope.None);
      _last24hTimeList = new ScoreSearchList(StringTable.Get(-1558468957), ScoreSearchListTimeScope.Hours24, ScoreSearchListCountryScope.None, ScoreSearchListSocialScope.None);
      _friendsList = new ScoreSearchList(StringTable.Get(-1558468929), ScoreSearchListTimeScope.None, ScoreSearchListCountryScope.None, ScoreSearchListSocialScope.Friends);
      _nationalityList = new ScoreSearchList(StringTable.Get(-1558468969), ScoreSearchListTimeScope.Global, ScoreSearchListCountryScope.Nationality, ScoreSearchListSocialScope.None);
      _defaultLists = new ScoreSearchList[] { _globalList, _friendsList, _last24hTimeList, _nationalityList };
      // Together with _expires set to DateTime.MinValue below, the session reports Expired until
      // RenewExpiration or RestoreState sets a future expiry.
      _status = SessionStatus.Expired;
      _game = game;
      // Default period of one hour, replaced by the expiration in an authentication response.
      SetExpirationPeriod(new TimeSpan(1, 0, 0));
      _balance = new Money(0L, Currency);
      InitStakes();
      // Null arguments fall back to defaults, except the fallback endpoint, which may stay null.
      _eventDispatcher = eventDispatcher ?? new DefaultEventDispatcher();
      SetMainEndpoint(mainEndpoint ?? DateFormatter.CreateMainEndpoint());
      SetFallbackEndpoint(fallbackEndpoint);
      SetStatsEndpoint(statsEndpoint ?? DateFormatter.CreateStatsEndpoint());
      SetRequestEndpoint(requestEndpoint ?? new ClientSettings());
      // User and device come from the encrypted store before any authentication has happened.
      _user = EncryptedFileStore.LoadUser();
      _device = EncryptedFileStore.LoadDevice();
      _expires = DateTime.MinValue;
      _socialNetworkController = new ImageSourceConverter(this);
      _paymentMethodFactory = new PaymentMethodFactory();
      UpdateLocaleNames();
      SetPersistenceEnabled(true);
    }

    /// <summary>
    /// Represents an event which is sent when the current user of the session has changed
    /// </summary>
    public event EventHandler<SessionUserChangedEventArgs> UserChanged;

    /// <summary>
    /// Adds a handler without a lock: combine with the value read, then publish only if
    /// _deviceChanged still holds that value. If another thread changed it meanwhile,
    /// CompareExchange returns the newer delegate and the loop retries with it.
    /// </summary>
    internal void AddDeviceChangedHandler(EventHandler<SessionDeviceChangedEventArgs> handler) {
      EventHandler<SessionDeviceChangedEventArgs> previousHandler;
      EventHandler<SessionDeviceChangedEventArgs> currentHandler = _deviceChanged;
      do {
        previousHandler = currentHandler;
        EventHandler<SessionDeviceChangedEventArgs> newHandler = (EventHandler<SessionDeviceChangedEventArgs>)Delegate.Combine(previousHandler, handler);
        currentHandler = Interlocked.CompareExchange(ref _deviceChanged, newHandler, previousHandler);
      } while (currentHandler != previousHandler);
    }

    /// <summary>
    /// Mirrors AddDeviceChangedHandler with Delegate.Remove; removing a handler that is not present
    /// leaves the delegate unchanged.
    /// </summary>
    internal void RemoveDeviceChangedHandler(EventHandler<SessionDeviceChangedEventArgs> handler) {
      EventHandler<SessionDeviceChangedEventArgs> previousHandler;
      EventHandler<SessionDeviceChangedEventArgs> currentHandler = _deviceChanged;
      do {
        previousHandler = currentHandler;
        EventHandler<SessionDeviceChangedEventArgs> newHandler = (EventHandler<SessionDeviceChangedEventArgs>)Delegate.Remove(previousHandler, handler);
        currentHandler = Interlocked.CompareExchange(ref _deviceChanged, newHandler, previousHandler);
      } while (currentHandler != previousHandler);
    }
    ///<summary>
    ///Represents an event which is sent when the game has changed.
    /// 
    /// This might happen e.g. in case an in-game community user is redirected to the community game or vice versa.
    /// The application should react to this event. 
    /// </summary>
    public event EventHandler<SessionEventArgs> GameChanged;
    /// <summary>
    /// Represents an event which is sent when the session has been authenticated.
    /// </summary>
    public event EventHandler<SessionEventArgs> Authenticated;
    /// <summary>
    /// Represents an event which is sent when the balance of the session owner has changed.
    /// </summary>
    public event EventHandler<SessionEventArgs> BalanceChanged;
    /// <summary>
    ///Represents an event which is sent when the challenge of the session has changed.
    /// </summary>
    public event EventHandler<SessionChallengeChangedEventArgs> ChallengeChanged;
    /// <summary>
    /// Represents an event which is sent when the license has been accepted by the session owner.
    /// </summary>
    public event EventHandler<SessionEventArgs> LicenseAccepted;

    /// <summary>
    /// Events are raised through the injected or default dispatcher, with this session as sender.
    /// </summary>
    private void SendEvent<T>(EventHandler<T> handler, T args) where T : EventArgs {
      _eventDispatcher.Invoke(handler, this, args);
    }

    /// <summary>
    /// (optional) Returns the status of the session.
    /// </summary>
    /// <remarks>The status might indicate an expiration or further authentication requests to the community.</remarks>
    public SessionStatus Status {
      get {
        // Authenticating is returned as is, so the expiry check below cannot overwrite a running
        // authentication.
        if (_status == SessionStatus.Authenticating) return _status;
        // Reading the status has a side effect: once _expires is in the past, the stored status
        // becomes Expired and stays so until SetStatus changes it. Example: right after
        // construction _expires is DateTime.MinValue, so any status but Authenticating reads as
        // Expired.
        if (_expires < DateTime.Now) { _status = SessionStatus.Expired; }
        return _status;
      }
    }

    /// <summary>
    /// Only the move into Authenticated from a state that does not count as authenticated saves and
    /// raises Authenticated. Any other assignment, including Authenticated again while still valid,
    /// just stores the value. IsAuthenticated goes through Status, so an expired session counts as
    /// not authenticated.
    /// </summary>
    internal void SetStatus(SessionStatus newStatus) {
      if (!IsAuthenticated && newStatus == SessionStatus.Authenticated) {
        _status = SessionStatus.Authenticated;
        Save();
        SendEvent(Authenticated, new SessionEventArgs(this));
      } else {
        _status = newStatus;
      }
    }

    /// <summary>
    /// (optional) Returns true if the session is expired.
    /// </summary>
    public bool IsExpired {
      // Goes through Status, so it shares that getter's side effect of marking a past-due session
      // as Expired.
      get { return Status == SessionStatus.Expired; }
    }

    /// <summary>
    /// (optional) Returns true if the session is authenticated.
    /// </summary>
    public bool IsAuthenticated {
      get { return Status == SessionStatus.Authenticated; }
    }

    /// <summary>
    /// (optional) Returns true in case the end user license agreement of the current game has been accepted.
    /// </summary>
    public bool IsLicenseAccepted {
      get { return _licenseAccepted; }
    }

    internal void SetLicenseAccepted(bool accepted) {
      // Acts only on an actual change, so repeated calls with the same value neither save nor
      // raise LicenseAccepted.
      if (accepted != _licenseAccepted) {
        _licenseAccepted = accepted;
        Save();
        Log.Write("accepting license completed");
        SendEvent(LicenseAccepted, new SessionEventArgs(this));
      }
    }

    internal bool IsSerializable() {
      return true;
    }

    internal void SetPersistenceEnabled(bool enabled) {
    }

    internal TimeSpan GetExpirationPeriod() {
      return _expirationPeriod;
    }

    internal void SetExpirationPeriod(TimeSpan value) {
      _expirationPeriod = value;
    }

    internal string GetClientId() {
      return _clientId;
    }

    internal void SetClientId(string value) {
      _clientId = value;
    }

    /// <summary>
    /// The session's identifier: the client id the server issued with the authentication.
    /// </summary>
    internal string ID {
      get { return GetClientId(); }
    }

    internal string GetClientToken() {
      return _clientToken;
    }

    internal void SetClientToken(string value) {
      _clientToken = value;
    }

    internal string GetAuthenticationName() {
      return _authenticationName;
    }

    private void SetAuthenticationName(string value) {
      _authenticationName = value;
    }

    internal string GetAuthenticationSecret() {
      return _authenticationSecret;
    }

    private void SetAuthenticationSecret(string value) {
      _authenticationSecret = value;
    }

    internal GameDescriptor GetGame() {
      return _game;
    }

    internal void SetGame(GameDescriptor value) {
      // Null and the same instance are ignored; the check is by reference, so a different but
      // equal descriptor still counts as a change and raises GameChanged.
      if (value != null && !Object.ReferenceEquals(value, _game)) {
        _game = value;
        Save();
        Log.Write("changed game:\n" + _game);
        SendEvent(GameChanged, new SessionEventArgs(this));
      }
    }

    internal string[] GetLocaleNames() {
      return _localeNames;
    }

    private void SetLocaleNames(string[] value) {
      _localeNames = value;
    }

    internal IHttpConfiguration GetMainEndpoint() {
      return _mainEndpoint;
    }

    private void SetMainEndpoint(IHttpConfiguration value) {
      _mainEndpoint = value;
    }

    internal IHttpConfiguration GetFallbackEndpoint() {
      return _fallbackEndpoint;
    }

    private void SetFallbackEndpoint(IHttpConfiguration value) {
      _fallbackEndpoint = value;
    }

    internal IHttpConfiguration GetStatsEndpoint() {
      return _statsEndpoint;
    }

    private void SetStatsEndpoint(IHttpConfiguration value) {
      _statsEndpoint = value;
    }

    internal IHttpConfiguration GetRequestEndpoint() {
      return _requestEndpoint;
    }

    private void SetRequestEndpoint(IHttpConfiguration value) {
      _requestEndpoint = value;
    }

    /// <summary>
    /// (optional) Returns the currency of the current session.
    /// </summary>
    public string Currency {
      // Read from the game on every call, while the stake tiers and the initial zero balance keep
      // the currency that was in effect when they were created.
      get { return _game.GetCurrency(); }
    }

    internal ScoreSearchList[] GetScoreSearchLists() {
      return _defaultLists;
    }

    internal ScoreSearchList GetGlobalSearchList() {
      return _globalList;
    }

    internal ScoreSearchList GetLast24hSearchList() {
      return _last24hTimeList;
    }

    internal ScoreSearchList GetFriendsSearchList() {
      return _friendsList;
    }

    internal ScoreSearchList GetNationalitySearchList() {
      return _nationalityList;
    }

    internal ScoreSearchList CreateSearchListByTime(ScoreSearchListTimeScope timeScope) { return CreateSearchList(timeScope, ScoreSearchListCountryScope.None, ScoreSearchListSocialScope.None); }

    internal ScoreSearchList CreateSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope, ScoreSearchListSocialScope socialScope) {
      // At least one scope must be set. Example:
      // CreateSearchListByTime(ScoreSearchListTimeScope.None) throws, because it passes None for
      // the other two scopes as well.
      if (timeScope == ScoreSearchListTimeScope.None && countryScope == ScoreSearchListCountryScope.None && socialScope == ScoreSearchListSocialScope.None) {
        throw new ArgumentOutOfRangeException("at least one argument must be different than none", "argument");
      }
      // Every list created here carries the same name, "_0".
      return new ScoreSearchList(("_" + 0), timeScope, countryScope, socialScope);
    }

    /// <summary>
    /// Tag object which can be used by the application to associate any data to the object
    /// </summary>
    public object Tag {
      get { return _tag; }
      set { _tag = value; }
    }

    /// <summary>
    /// (optional) Stores the current user.
    /// </summary>
    public User User {
      get { return _user; }
    }

    internal void SetUser(User value) {
      // Null and the same instance are ignored; the previous user is kept so that handlers receive
      // both the old and the new user.
      if (value != null && !Object.ReferenceEquals(value, _user)) {
        User current = _user;
        _user = value;
        Save();
        Log.Write("changed user:\n" + _user);
        SendEvent(UserChanged, new SessionUserChangedEventArgs(this, current, _user));
      }
    }

    /// <summary>
    /// (optional) Stores the current device.
    /// </summary>
    public Device Device {
      get { return _device; }
    }

    internal void SetDevice(Device value) {
      // Reference comparison: passing the device already held does nothing, and so does passing
      // null while no device is held.
      if (!Object.ReferenceEquals(_device, value)) {
        Device current = _device;
        _device = value;
        // A null or freed device is never kept. It is replaced by the device from the encrypted
        // store, the expiry is cleared so the session reads as Expired, and a new User is set,
        // which saves and raises UserChanged.
        if (_device == null || _device.GetState() == DeviceState.Freed) {
          _device = EncryptedFileStore.LoadDevice();
          InvalidateExpiration();
          SetUser(new User((string)null, true));
        }
        _device.SetIsActive(true);
        Log.Write("changed device:\n" + _device);
        // The event reports the device held before the call and the one actually installed, which
        // differs from the argument when a replacement was loaded.
        SendEvent(_deviceChanged, new SessionDeviceChangedEventArgs(this, current, _device));
      }
    }

    ///<summary>
    ///Returns the current challenge encapsulating the game mode, winning criteria and bids of the participants as well as the results of the challenge-related possibly finished single player mode game rounds.
    ///</summary>
    public Challenge Challenge {
      get { return _challenge; }
    }

    internal void SetChallenge(Challenge value, bool includeMoney) {
      if (value != _challenge) {
        Challenge current = _challenge;
        _challenge = value;
        // A finished challenge is not kept: _challenge becomes null, yet the balance adjustment
        // and the event still use the value passed in.
        if (_challenge != null && _challenge.IsFinished()) {
          _challenge = null;
        }
        // Adjustment runs only with a non-null challenge and includeMoney set to true; the
        // challenge computes the new balance from the session user and the current balance.
        Money money = value != null && includeMoney != false ? value.AdjustBalance(this.User, Balance) : null;
        // Exactly one persisting path runs: SetBalance saves when the balance changes, otherwise
        // Save is called here.
        if (money != null && money != Balance) {
          SetBalance(money);
        } else {
          Save();
        }
        this.SendEvent(ChallengeChanged, new SessionChallengeChangedEventArgs(this, current, value));
      }
    }

    /// <summary>
    ///(optional) Returns the balance of the session owner. Using Null is not allowed.
    /// </summary>
    public Money Balance {
      get { return _balance; }
    }

    internal void SetBalance(Money value) {
      // Null and an equal balance are ignored. Clearing _stakes makes the next GetStakes choose
      // the tier and amounts for the new balance.
      if (_balance != value && value != null) {
        Money previous = _balance;
        _balance = value;
        Log.Write("selected balance " + value + ", changed from " + previous + StringTable.Get(-1558474126));
        Interlocked.Exchange(ref _stakes, null);
        Save();
        SendEvent(BalanceChanged, new SessionEventArgs(this));
      }
    }

    private void SetSaveEnabled(bool value) {
      _saveEnabled = value;
    }

    /// <summary>
    /// Builds the preferred language list with the game locale first and '-' turned into '_'.
    /// Example: game locale de-DE and current culture en-US give ["de_DE", "en_US"]. When the
    /// current culture is the game's locale, only one entry remains; without a game, only the
    /// current culture is listed.
    /// </summary>
    internal void UpdateLocaleNames() {
      List<string> languages = new List<string>();
      if (GetGame() != null && GetGame().GetLocale() != null && !string.IsNullOrEmpty(GetGame().GetLocale().Name)) {
        languages.Add(GetGame().GetLocale().Name.Replace('-', '_'));
      }
      if (GetGame() == null || System.Globalization.CultureInfo.CurrentCulture != GetGame().GetLocale()) {
        languages.Add(System.Globalization.CultureInfo.CurrentCulture.Name.Replace('-', '_'));
      }
      this.SetLocaleNames(languages.ToArray());
    }

    internal void InvalidateExpiration() {
      // DateTime.MinValue lies in the past, so Status reports Expired on its next read.
      _expires = DateTime.MinValue;
      Save();
    }

    internal void Invalidate() { InvalidateExpiration(); }

    /// <summary>
    /// Sets a new expiry relative to now but saves only if the expiry moved at least two minutes
    /// later, which limits writes on frequent renewals. Example: with an expiry of 10:00, a
    /// one-hour renewal at 09:59 gives 10:59, 59 minutes later, so it saves; renewing again at
    /// 10:00 gives 11:00, one minute later, so it does not save.
    /// </summary>
    internal void RenewExpiration(TimeSpan value) {
      DateTime previous = _expires;
      SetExpirationPeriod(value);
      _expires = DateTime.Now + value;
      if ((_expires - previous) >= new TimeSpan(0, 2, 0)) {
        Save();
      }
    }

    internal void RenewCurrentExpiration() {
      this.RenewExpiration(GetExpirationPeriod());
    }

    internal void ApplyAuthentication(AuthenticationData response) {
      if (response == null) {
        throw new ArgumentNullException("response");
      }
      // With saving off, the setters below still raise their events but do not write the store
      // each time.
      SetSaveEnabled(false);
      RenewExpiration(response.GetExpiration());
      SetClientId(response.GetClientId());
      SetClientToken(response.GetClientToken());
      SetUser(response.GetUser());
      SetGame(response.GetGame());
      SetBalance(response.GetBalance());
      SetSaveEnabled(true);
      // Once saving is back on, SetStatus writes once and raises Authenticated, but only if the
      // session did not already count as authenticated with the renewed expiry.
      SetStatus(SessionStatus.Authenticated);
    }
    ScoreSearchList[] IScoreSearchListProvider.ScoreSearchLists {
      get { return GetScoreSearchLists(); }
    }

    ScoreSearchList IScoreSearchListProvider.GlobalSearchList {
      get { return GetGlobalSearchList(); }
    }

    ScoreSearchList IScoreSearchListProvider.Last24hTimeSearchList {
      get { return GetLast24hSearchList(); }
    }

    ScoreSearchList IScoreSearchListProvider.FriendsSearchList {
      get { return GetFriendsSearchList(); }
    }

    ScoreSearchList IScoreSearchListProvider.NationalitySearchList {
      get { return GetNationalitySearchList(); }
    }

    ScoreSearchList IScoreSearchListProvider.CreateScoreSearchList(ScoreSearchListTimeScope timeScope) {
      return CreateSearchListByTime(timeScope);
    }

    ScoreSearchList IScoreSearchListProvider.CreateScoreSearchList(ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope, ScoreSearchListSocialScope socialScope) {
      return CreateSearchList(timeScope, countryScope, socialScope);
    }

    /// <summary>
    /// Converts an amount in whole units to a Money holding the value times 100, rounded with
    /// Math.Round's default round-half-to-even rule. Example: 12.5 gives 1250 and 0.125 gives 12.
    /// Zero is allowed; negative values throw.
    /// </summary>
    internal Money ToMoney(double value) {
      if (value < 0.0) {
        throw new ArgumentOutOfRangeException("value", "value must not be negative");
      }
      return new Money((long)System.Math.Round(value * 100), this.Currency);
    }

    internal Money[] GetStakes() {
      // CompareExchange with null as both value and comparand only reads _stakes atomically; a
      // non-null result is the cached list.
      Money[] stakes = Interlocked.CompareExchange(ref _stakes, null, null);
      if (stakes != null) return stakes;
      List<Money> list = new List<Money>();
      Money[] mapping = _mapping[2];
      double balanceValue = _balance.Value;
      // Tier by balance value: below 10000 the first tier, below 100000 the second, otherwise the
      // third. Example: 3000 selects the first tier and 50000 the second.
      if (balanceValue < 10000.0) {
        mapping = _mapping[0];
      } else if (balanceValue < 100000.0) {
        mapping = _mapping[1];
      }
      for (int i = 0; i < mapping.Length; i++) {
        // Keeps only the tier entries that compare below the balance value, so a small balance can
        // yield fewer stakes or none.
        if (mapping[i] < balanceValue) {
          list.Add(mapping[i]);
        }
      }
      stakes = list.ToArray();
      // The new list becomes the cache until the next SetBalance clears it.
      Interlocked.Exchange(ref _stakes, stakes);
      return stakes;
    }

    /// <summary>
    /// Three ascending tiers of fixed amounts in the same units ToMoney produces; for example, the
    /// first entry, 100, equals ToMoney(1.0).
    /// </summary>
    private void InitStakes() {
      _mapping = new Money[3][];
      _mapping[0] = new Money[] { new Money(100, this.Currency), new Money(200, this.Currency), new Money(500, this.Currency), new Money(1000, this.Currency), new Money(2500, this.Currency), new Money(5000, this.Currency) };
      _mapping[1] = new Money[] { new Money(500, this.Currency), new Money(1000, this.Currency), new Money(2500, this.Currency), new Money(5000, this.Currency), new Money(10000, this.Currency), new Money(20000, this.Currency), new Money(50000, this.Currency), new Money(70000, this.Currency) };
      _mapping[2] = new Money[] { new Money(1000, this.Currency), new Money(2500, this.Currency), new Money(5000, this.Currency), new Money(10000, this.Currency), new Money(50000, this.Currency), new Money(100000, this.Currency), new Money(250000, this.Currency), new Money(500000, this.Currency), new Money(1000000, this.Currency) };
    }

    /// <summary>
    /// The IStakeProvider members forward to GetStakes, Currency and ToMoney.
    /// </summary>
    Money[] IStakeProvider.Stakes {
      get { return GetStakes(); }
    }

    string IStakeProvider.Currency {
      get { return Currency; }
    }

    Money IStakeProvider.CreateStake(double value) {
      return ToMoney(value);
    }

    ///<summary>
    ///Clears the saved session so it will no longer be restored on the next start
    ///</summary>
    public void ClearPersistedState() {
      // Only the stored copy is removed; the in-memory session keeps its state.
      EncryptedFileStore.ClearSession();
    }

    private void Save() {
      // Nothing is written while _saveEnabled is false, which holds during construction,
      // ApplyAuthentication and RestoreState.
      if (_saveEnabled) {
        EncryptedFileStore.SaveSession(this);
      }
    }

    /// <summary>
    /// Credentials are written through their own store call, whatever the state of _saveEnabled.
    /// </summary>
    internal void SaveCredentials(string authenticationName, string authenticationSecret) {
      SetAuthenticationName(authenticationName);
      SetAuthenticationSecret(authenticationSecret);
      EncryptedFileStore.SaveCredentials(this);
    }

    /// <summary>
    /// Writes the keys that RestoreState reads back. Status is lowercased, which RestoreState
    /// accepts because it parses ignoring case. Game, device and user are written unconditionally
    /// and must not be null; challenge and social connections are written only when present. The
    /// "time" property records the moment of writing.
    /// </summary>
    void IJsonSerializable.Serialize(IJsonWriter writer) {
      using (writer.BeginObject()) {
        writer.WriteProperty("time", DateTime.Now);
        writer.WriteProperty("elapsed", GetExpirationPeriod());
        writer.WriteProperty("expires", _expires);
        writer.WriteProperty("status", Status.ToString().ToLowerInvariant());
        ((IObjectWriter)writer).WriteProperty("licenseAccepted", IsLicenseAccepted);
        // The result of IsSerializable is stored under this key and read back into
        // SetPersistenceEnabled.
        writer.WriteProperty("imagesSupportedUpTo", IsSerializable());
        writer.WritePropertyName("balance");
        Balance.WriteTo(writer);
        writer.WritePropertyName("game");
        GetGame().SaveAll(writer);
        writer.WritePropertyName("device");
        this.Device.SaveAll(writer);
        writer.WritePropertyName("user");
        this.User.SaveAll(writer);
        if (this.Challenge != null) {
          writer.WritePropertyName("challenge");
          this.Challenge.SaveAll(writer);
        }
        if (GetSocialNetworkConnections() != null) {
          writer.WritePropertyName("socialProvidersInfo");
          GetSocialNetworkRegistry().Serialize(writer, GetSocialNetworkConnections());
        }
      }
    }

    internal void RestoreState(IJsonValue dictionary, string authenticationName, string authenticationSecret) {
      // A missing "time" defaults to DateTime.MaxValue, and the method returns at once whenever
      // the stored time is later than now, so such a record is not restored.
      DateTime time = dictionary["time", DateTime.MaxValue].DateTimeValue;
      if (DateTime.Now < time) return;
      Log.Write("session restoration discarded due to passed expiry " + time + StringTable.Get(-1558474126));
      // With saving off, the setters below raise their events but do not rewrite the store; saving
      // is switched back on at the end without an extra write.
      SetSaveEnabled(false);
      SetAuthenticationName(authenticationName);
      SetAuthenticationSecret(authenticationSecret);
      SetExpirationPeriod(dictionary["elapsed"].TimeSpanValue);
      // The expiry is restored before the status, so the authenticated check inside SetStatus
      // evaluates the restored expiry rather than the one held before.
      _expires = dictionary["expires"].DateTimeValue;
      SetStatus((SessionStatus)Enum.Parse(typeof(SessionStatus), dictionary["status"].StringValue, true));
      SetLicenseAccepted(dictionary["licenseAccepted", false].BooleanValue);
      SetPersistenceEnabled(dictionary["imagesSupportedUpTo", true].BooleanValue);
      SetBalance(new Money(dictionary["balance"]));
      GetGame().ApplyResponse(dictionary["game"]);
      // A device restored in a freed state is replaced inside SetDevice by the stored device and a
      // fresh user, before the restored user is set on the next line.
      SetDevice(new Device(null, dictionary["device"], true));
      SetUser(new User(dictionary["user"], true));
      if (dictionary.Contains("challenge")) {
        // includeMoney is false, so the challenge does not adjust the balance restored above.
        SetChallenge(new Challenge(dictionary["challenge"], (Game)GetGame(), this.User), false);
      }
      if (dictionary.Contains("socialProvidersInfo")) {
        SetSocialNetworkConnections(GetSocialNetworkRegistry().Deserialize(dictionary["socialProvidersInfo"]));
      }
      UpdateLocaleNames();
      SetSaveEnabled(true);
    }

    /// <summary>
    /// Social network lookups are delegated to the registry created in the constructor, which
    /// received this session.
    /// </summary>
    ISocialNetwork[] ISocialNetworkProvider.SocialNetworks {
      get { return _socialNetworkController.SocialNetworks; }
    }

    ISocialNetwork ISocialNetworkProvider.GetSocialNetwork(SocialNetwork socialNetwork) {
      return _socialNetworkController.GetSocialNetwork(socialNetwork);
    }

    internal ImageSourceConverter GetSocialNetworkRegistry() {
      return _socialNetworkController;
    }

    internal string GetSocialNetworkIdentifier(SocialNetwork socialNetwork) { return _socialNetworkController.GetIdentifier(socialNetwork); }

    /// <summary>
    /// Linear search returning the first connection for the given network; returns null when none
    /// match or no connections are set.
    /// </summary>
    internal SocialNetworkConnection FindSocialNetworkInfo(SocialNetwork socialNetwork) {
      if (_socialProvidersInfo != null) {
        foreach (SocialNetworkConnection providerInfo in _socialProvidersInfo) {
          if (providerInfo.GetProvider() == socialNetwork) {
            return providerInfo;
          }
        }
      }
      return null;
    }

    internal ISocialNetwork ResolveSocialNetwork(SocialNetwork socialNetwork) { return _socialNetworkController.GetSocialNetwork(socialNetwork); }

    internal IEnumerable<SocialNetworkConnection> GetSocialNetworkConnections() {
      return _socialProvidersInfo;
    }

    /// <summary>
    /// Replaces the whole collection, logs it and saves; null is accepted and means no connections.
    /// </summary>
    internal void SetSocialNetworkConnections(IEnumerable<SocialNetworkConnection> socialProvidersInfo) {
      Log.Write("socialProvidersInfo=" + DebugGetSocialProvidersInfoDescription(socialProvidersInfo));
      _socialProvidersInfo = socialProvidersInfo;
      Save();
    }

    /// <summary>
    /// Null and an empty sequence both yield "null". Otherwise the entries' ToString values are
    /// joined with ", ", so two connections give "A, B".
    /// </summary>
    private static string DebugGetSocialProvidersInfoDescription(IEnumerable<SocialNetworkConnection> providersInfo) {
      if (providersInfo == null) return "null";
      int count = 0;
      StringBuilder sb = new StringBuilder();
      foreach (SocialNetworkConnection info in providersInfo) {
        if (count > 0) {
          sb.Append(", ");
        }
        sb.Append(info.ToString());
        count++;
      }
      if (count == 0) return "null";
      return sb.ToString();
    }

    internal PaymentMethodFactory GetPaymentMethodFactory() {
      return _paymentMethodFactory;
    }

    /// <summary>
    /// The device described to the server with requests that depend on it.
    /// </summary>
    internal Device GetDeviceInfo() { return Device; }
    /// <summary>
    /// Requests go through the request endpoint's uploader with the current game; the two factories
    /// differ only in body format.
    /// </summary>
    HttpRequest IHttpProvider.CreateBinaryRequest(string url) {
      return new HttpRequest(GetRequestEndpoint().CreateUploader(url, null, null, GetGame()), BodyFormat.Binary);
    }

    HttpRequest IHttpProvider.CreateStringRequest(string url) {
      return new HttpRequest(GetRequestEndpoint().CreateUploader(url, null, null, GetGame()), BodyFormat.String);
    }
  }
}
