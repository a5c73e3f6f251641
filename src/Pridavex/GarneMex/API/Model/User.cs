/*
 * Models a user as an entity that can be built from JSON data, from an ID, from an ID and email,
 * or as a copy of another user combined with a context. Its fields are mostly set through private
 * setters, which are called from the constructors and from LoadFrom. SaveAll writes a JSON object
 * whose keys match the ones LoadFrom and the JSON constructor read: location and image go into
 * nested objects, while counters and challenge statistics are written as plain properties of the
 * same object. UserConters holds three unsigned counts plus a flag saying whether they were
 * loaded. UsersControllerSearchOptions turns a search type, operator and scope into a SearchQuery,
 * and WebBrowserEventArgs carries a browser, a required URI and an optional source URL.
 */
using System;
namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Publicly read-only user entity. Outside code can change only OwnsCurrentSession, and only
    /// from within the assembly; every other field changes through the constructors or LoadFrom.
    /// </summary>
    public sealed class User : EntityWithContext, IMessageTarget
    {
        private string               _login;
        private string               _email;
        private DateTime             _birthDate;
        private string               _nationality;
        private string               _locationCountry;
        private string               _imageUrl;
        private UserImageSource      _imageSource;
        private bool                 _ownsCurrentSession;
        private UserState            _state;
        private DateTime             _lastActiveAt;
        private Activity             _lastActivity;
        private UserConters          _counters;
        private ChallengeStatistics  _challengeStatistics;

        /// <summary>
        /// Returned by GetExternalId and written by SaveAll under its own key. It is filled by
        /// LoadFrom and by the copy constructor.
        /// </summary>
        private string _deviceId;

        #region Construction

        /// <summary>
        /// Starts with a null ID. Counters and statistics point at the shared Empty instances, so
        /// SaveAll writes no counter properties until real data is loaded.
        /// </summary>
        internal User()
            : base((string)null)
        {
            CounterValuesSet(UserConters.Empty);
            ChallengeStatisticsSet(ChallengeStatistics.Empty);
        }

        internal User(string id)
            : base(id)
        {
            CounterValuesSet(UserConters.Empty);
            ChallengeStatisticsSet(ChallengeStatistics.Empty);
        }

        /// <summary>
        /// Sets the session flag after the ID constructor has installed the empty counters and
        /// statistics.
        /// </summary>
        internal User(string id, bool ownsCurrentSession)
            : this(id)
        {
            SetOwnsCurrentSession(ownsCurrentSession);
        }

        internal User(IJsonValue aData, bool ownsCurrentSession)
            : this (aData, (Context)null, ownsCurrentSession)
        {
        }

        /// <summary>
        /// When this user owns the current session and the JSON gave no email, a non-empty deviceId
        /// is stored as the email. If any of these three conditions fails, the loaded email is left
        /// as it was.
        /// </summary>
        internal User(IJsonValue aData, string deviceId, bool ownsCurrentSession)
            : this(aData, (Context)null, ownsCurrentSession)
        {
            if (!string.IsNullOrEmpty(deviceId) && !HasEmail())
            { 
                if (ownsCurrentSession)
                {
                    EmailSet(deviceId);
                }
            }
        }

        /// <summary>
        /// The ID comes from one key when present, otherwise from "id" with a null default. The
        /// supplied context replaces whatever Context the base constructor left only if that is
        /// null or aContext.Version is at least as high. For example, with a current Version of 3,
        /// a supplied context of Version 2 is ignored and one of Version 3 replaces it.
        /// </summary>
        internal User(IJsonValue aData, Context aContext, bool ownsCurrentSession)
            : base(aData.Contains(StringTable.Get(-1558472257)) ? aData[StringTable.Get(-1558472257)].StringValue : aData["id", (string)null].StringValue, aData)
        {
            SetOwnsCurrentSession(ownsCurrentSession);
            if (this.Context == null || (aContext != null && aContext.Version >= this.Context.Version))
            {
                this.Context = aContext;
            }
        }

        /// <summary>
        /// Throws only when both id and email are empty, so either one alone is enough for
        /// WriteReference to have something to write. Counters and statistics are not initialised
        /// here.
        /// </summary>
        internal User(string id, string email) : base(id)
        {
            if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(email))
            {
                throw new ArgumentNullException(StringTable.Get(-1558469192));
            }
            EmailSet(email);
        }

        /// <summary>
        /// The ID is taken inside the base call, so a null user is still passed safely to the base,
        /// and the null check that follows raises the exception. Every property is then copied
        /// through its setter. Counters is a reference to the same UserConters object, which cannot
        /// be changed from outside.
        /// </summary>
        internal User(User user, Context context) : base(user != null ? user.ID : null)
        {
            if (user == null)
            {
                throw new ArgumentNullException(StringTable.Get(-1558470902));
            }
            LoginSet(user.Login);
            EmailSet(user.Email);
            BirthDateSet(user.BirthDate);
            NationalitySet(user.Nationality);
            LocationCountrySet(user.LocationCountry);
            ImageURLSet(user.ImageURL);
            ImageSourceSet(user.ImageSource);
            SetOwnsCurrentSession(user.OwnsCurrentSession);
            StateSet(user.State);
            LastActiveAtSet(user.LastActiveAt);
            LastActivitySet(user.LastActivity);
            CounterValuesSet(user.Counters);
            ChallengeStatisticsSet(user.ChallengeStatistics);
            DeviceIDSet(user.GetExternalId());
            // Null context keeps the copied user's context; otherwise the higher Version wins, and
            // on a tie, or when the copied user has none, the supplied context is used.
            this.Context = context == null ? user.Context : (user.Context == null || context.Version >= user.Context.Version ? context : user.Context );
        }
        #endregion

        #region Property Accessors

        public string Login
        {
            get { return this._login; }
        }

        private void LoginSet(string aLogin)
        {
            this._login = aLogin;
        }

        public string Email
        {
            get { return this._email; }
        }

        private void EmailSet(string aEmail)
        {
            this._email = aEmail;
        }

        public DateTime BirthDate
        {
            get { return this._birthDate; }
        }

        private void BirthDateSet(DateTime aBirthDate)
        {
            this._birthDate = aBirthDate;
        }

        public string Nationality
        {
            get { return this._nationality; }
        }

        private void NationalitySet(string aNationality)
        {
            this._nationality = aNationality;
        }

        public string LocationCountry
        {
            get { return this._locationCountry; }
        }

        private void LocationCountrySet(string aLocationCountry)
        {
            this._locationCountry = aLocationCountry;
        }

        public string ImageURL
        {
            get { return this._imageUrl; }
        }

        private void ImageURLSet(string imageUrl)
        {
            this._imageUrl = imageUrl;
        }

        public UserImageSource ImageSource
        {
            get { return this._imageSource; }
        }

        private void ImageSourceSet(UserImageSource imageSource)
        {
            this._imageSource = imageSource;
        }

        public bool OwnsCurrentSession
        {
            get { return this._ownsCurrentSession; }
        }

        /// <summary>
        /// Internal, unlike the other setters, so code in the assembly can mark which user owns the
        /// session. LoadFrom resets it to false.
        /// </summary>
        internal void SetOwnsCurrentSession(bool ownsCurrentSession)
        {
            this._ownsCurrentSession = ownsCurrentSession;
        }

        public UserState State
        {
            get { return this._state; }
        }

        private void StateSet(UserState aState)
        {
            this._state = aState;
        }

        public DateTime LastActiveAt
        {
            get { return this._lastActiveAt; }
        }

        private void LastActiveAtSet(DateTime aLastActiveAt)
        {
            this._lastActiveAt = aLastActiveAt;
        }

        public Activity LastActivity
        {
            get { return this._lastActivity; }
        }

        private void LastActivitySet(Activity aLastActivity)
        {
            this._lastActivity = aLastActivity;
        }

        public UserConters Counters
        {
            get { return this._counters; }
        }

        private void CounterValuesSet(UserConters aCounterValues)
        {
            this._counters = aCounterValues;
        }

        public ChallengeStatistics ChallengeStatistics
        {
            get { return this._challengeStatistics; }
        }

        private void ChallengeStatisticsSet(ChallengeStatistics challengeStatistics)
        {
            this._challengeStatistics = challengeStatistics;
        }

        /// <summary>
        /// Returns the value stored by DeviceIDSet. SaveAll and the copy constructor read it
        /// through this method.
        /// </summary>
        internal string GetExternalId()
        {
            return _deviceId;
        }

        private void DeviceIDSet(string aDeviceId)
        {
            _deviceId = aDeviceId;
        }

        #endregion

        /// <summary>
        /// Decides which of the three ToString formats is used.
        /// </summary>
        private bool IsLoginValid()
        { 
            return !string.IsNullOrEmpty(Login);
        }

        /// <summary>
        /// Used by the deviceId constructor to decide whether to fill the email, and by
        /// WriteReference as the fallback when there is no ID.
        /// </summary>
        internal bool HasEmail()
        {
            return !string.IsNullOrEmpty(Email);
        }

        internal bool HasNationality()
        {
            return !string.IsNullOrEmpty(Nationality);
        }

        /// <summary>
        /// Needs both a source other than None and a non-empty URL. A user with a URL but source
        /// None reports false.
        /// </summary>
        public bool HasValidImage
        {
            get{ return ImageSource != UserImageSource.None && !string.IsNullOrEmpty(this.ImageURL);}
        }

        #region Serializable

        /// <summary>
        /// Passes no device, so the object written by WriteWithDevice has no properties.
        /// </summary>
        internal override void SaveTo(IJsonWriter aCoder)
        {
            this.WriteWithDevice(aCoder, null);
        }

        /// <summary>
        /// Writes an object holding just the device ID, and only when the device is non-null and
        /// has an ID. No user field is written here.
        /// </summary>
        internal void WriteWithDevice(IJsonWriter aCoder, Device device)
        {
            using (aCoder.BeginObject())
            {
                if (device != null && device.HasId())
                {
                    aCoder.WriteProperty(StringTable.Get(-1558469969), device.ID);
                }
            }
        }

        /// <summary>
        /// Writes the full record inside one object. Counters.WriteTo and
        /// ChallengeStatistics.Serialize add their properties to this open object, so they must be
        /// called before the using block closes it.
        /// </summary>
        internal override void SaveAll(IJsonWriter aCoder)
        {
            using (aCoder.BeginObject())
            {
                aCoder.WriteProperty(StringTable.Get(-1558472257), this.ID);
                aCoder.WriteProperty(StringTable.Get(-1558469236), this.Login);
                aCoder.WriteProperty(StringTable.Get(-1558469192), this.Email);
                aCoder.WriteProperty(StringTable.Get(-1558469232), this.GetExternalId());
                aCoder.WriteProperty(StringTable.Get(-1558469137), this.BirthDate);
                // Lower-cased enum name. For example, UserState.Unknown becomes "unknown", which
                // UserStateFromString parses back case-insensitively.
                aCoder.WriteProperty(StringTable.Get(-1558464634), this.State.ToString().ToLowerInvariant());
                aCoder.WriteProperty(StringTable.Get(-1558469125), this.LastActiveAt);
                if (this.LastActivity != null)
                {
                    aCoder.WritePropertyName(StringTable.Get(-1558469164));
                    this.LastActivity.SaveAll(aCoder);
                }
                // Wrapped in a nested object with one country property, the same shape LoadFrom
                // reads back through aLocation.
                if (this.LocationCountry != null)
                {
                    using (aCoder.BeginObject(StringTable.Get(-1558455776)))
                        aCoder.WriteProperty(StringTable.Get(-1558455757), this.LocationCountry);
                }
                // Written even when null, unlike location and image, which are left out when null.
                aCoder.WriteProperty(StringTable.Get(-1558455794), this.Nationality);
                if (this.ImageURL != null)
                {
                    using (aCoder.BeginObject(StringTable.Get(-1558470140)))
                    {
                        aCoder.WriteProperty(StringTable.Get(-1558468094), this.ImageURL);
                        aCoder.WriteProperty(StringTable.Get(-1558477817), ImageSourceConverter.GetImageSourceName(this.ImageSource));
                    }
                }
                aCoder.WriteProperty(StringTable.Get(-1558467891), this.OwnsCurrentSession);
                // Writes nothing when HasValues is false, as it is for UserConters.Empty.
                this.Counters.WriteTo(aCoder);
                this.ChallengeStatistics.Serialize(aCoder);
            }
        }

        /// <summary>
        /// Writes a bare value rather than an object, preferring the ID over the email. When
        /// neither is present it writes nothing.
        /// </summary>
        internal void WriteReference(IJsonWriter aCoder)
        {
            if (HasId())
            {
                aCoder.WriteValue(ID);
            }
            else if (HasEmail())
            {
                aCoder.WriteValue(Email);
            }
        }

        /// <summary>
        /// Fills the fields from the JSON object. The ownership flag that SaveAll writes is not
        /// read back; it is always reset to false. Optional sections that are absent leave their
        /// fields unchanged instead of clearing them.
        /// </summary>
        internal override void LoadFrom(IJsonValue aData)
        {
            this.SetOwnsCurrentSession(false);
            // Unlike the reads that follow, this one passes no default value.
            LoginSet(aData[StringTable.Get(-1558469236)].StringValue);
            EmailSet(aData[StringTable.Get(-1558469192), (string)null].StringValue);
            DeviceIDSet(aData[StringTable.Get(-1558469232), (string)null].StringValue);
            // A missing value gives DateTime.MinValue. The Date part drops any time of day, so a
            // value such as 13:20 on some day becomes midnight of that day.
            BirthDateSet(aData[StringTable.Get(-1558469137), DateTime.MinValue].DateTimeValue.Date);
            StateSet(UserStateFromString(aData[StringTable.Get(-1558464634), (string)null].StringValue));
            LastActiveAtSet(aData[StringTable.Get(-1558469125), DateTime.MinValue].DateTimeValue);

            // The activity is replaced only when its key exists; otherwise the earlier
            // LastActivity stays.
            if (aData.Contains(StringTable.Get(-1558469164)))
            {
                LastActivitySet(new Activity(aData[StringTable.Get(-1558469164)]));
            }
            // A missing nested location object leaves LocationCountry as it was. A present object
            // without the country key sets it to null.
            IJsonValue aLocation = aData[StringTable.Get(-1558455776), (IJsonValue)null];
            if (aLocation != null)
            {
                LocationCountrySet(aLocation[StringTable.Get(-1558455757), (string)null].StringValue);
            }
            if (aData.Contains(StringTable.Get(-1558455794)))
            {
                NationalitySet(aData[StringTable.Get(-1558455794)].StringValue);
            }
            // Both the image URL and the parsed source are set together from the nested object, so
            // HasValidImage checks a matching pair.
            IJsonValue aImage = aData[StringTable.Get(-1558470140), (IJsonValue)null];
            if (aImage != null)
            {
                ImageURLSet(aImage[StringTable.Get(-1558468094), (string)null].StringValue);
                ImageSourceSet(ImageSourceConverter.ParseImageSource(aImage[StringTable.Get(-1558477817), (string)null].StringValue));
            }
            // New counters are built when any one of the three counter keys exists, with each
            // missing key read as 0. Otherwise the counters become Empty, whose HasValues is
            // false.
            CounterValuesSet(UserConters.HasCounters(aData) ? new UserConters(aData) : UserConters.Empty);

            // Follows the same rule as the counters: statistics are parsed only when
            // HasStatisticsData finds their data in this object, and otherwise the shared Empty
            // value is used.
            ChallengeStatisticsSet(ChallengeStatistics.HasStatisticsData(aData) ? new ChallengeStatistics(aData) : ChallengeStatistics.Empty);
        }

        /// <summary>
        /// Null or empty input gives Unknown. Three table strings are matched case-insensitively,
        /// with two of them mapping to Anonymous. Anything else goes to Enum.Parse with ignoreCase,
        /// so the lower-case names written by SaveAll round-trip. A numeric string parses to that
        /// number even if no member has it, and a parse failure is logged and gives Unknown.
        /// </summary>
        private static UserState UserStateFromString(string aString)
        {
            if (String.IsNullOrEmpty(aString))
            {
                return UserState.Unknown;
            }
            if (String.Compare(StringTable.Get(-1558455780), aString, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UserState.Active;
            }
            if (String.Compare(StringTable.Get(-1558455711), aString, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UserState.Anonymous;
            }
            if (String.Compare(StringTable.Get(-1558455695), aString, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return UserState.Anonymous;
            }
            else
            {
                try
                {
                    return (UserState)Enum.Parse(typeof(UserState), aString, true);
                }
                catch (Exception aException)
                {
                    Log.WriteDetail(aException);
                    return UserState.Unknown;
                }
            }
        }
        #endregion

        #region Overrides of Object

        /// <summary>
        /// A valid login takes priority and is shown with the ID. Without a login, an ID gives a
        /// second format, and with neither a fixed text is returned.
        /// </summary>
        public override string ToString()
        {
            return IsLoginValid() ? (Login + StringTable.Get(-1558467818) + ID + StringTable.Get(-1558474126)) : (HasId() ? StringTable.Get(-1558455741) + ID + StringTable.Get(-1558474126) : StringTable.Get(-1558455727));
        }

        #endregion

        #region Message Support

        /// <summary>
        /// Explicit interface member that simply forwards the entity ID.
        /// </summary>
        string IMessageTarget.ID
        {
            get { return this.ID; }
        }

        /// <summary>
        /// Returns a constant table string, the same one used as the parameter name in the copy
        /// constructor's null check, not this user's login.
        /// </summary>
        string IMessageTarget.Name
        {
            get { return StringTable.Get(-1558470902); }
        }

        #endregion
    }

    /// <summary>
    /// Three unsigned counts, readable but not settable from outside. HasValues separates loaded
    /// counters from Empty, so a loaded set whose counts are all zero still writes its zeros.
    /// </summary>
    public sealed class UserConters
    {
        /// <summary>
        /// Shared by every user without counter data. Its counts are zero and HasValues is false,
        /// so WriteTo writes nothing for it.
        /// </summary>
        internal readonly static UserConters Empty = new UserConters();
        private bool _hasValues;
        private uint _totalAchievements;
        private uint _games;
        private uint _friends;

        internal UserConters(IJsonValue aData)
        {
            Unserialize(aData);
        }

        private UserConters(){}

        public bool HasValues
        {
            get { return this._hasValues; }
        }

        private void HasValuesSet(bool aHasValues)
        {
            this._hasValues = aHasValues;
        }

        public uint TotalAchievements
        {
            get { return this._totalAchievements; }
        }

        private void TotalAchievementsSet(uint aTotalAchievements)
        {
            this._totalAchievements = aTotalAchievements;
        }

        public uint Games
        {
            get { return this._games; }
        }

        private void GamesSet(uint aGames)
        {
            this._games = aGames;
        }

        public uint Friends
        {
            get { return this._friends; }
        }

        private void FriendsSet(uint aFriends)
        {
            this._friends = aFriends;
        }

        /// <summary>
        /// Throws on null input. Each missing key defaults to 0, and HasValues becomes true even if
        /// none of the keys was present, which is why LoadFrom checks HasCounters first.
        /// </summary>
        private void Unserialize(IJsonValue aCounterData)
        {
            if (aCounterData == null)
            {
                throw new ArgumentNullException(StringTable.Get(-1558465332));
            }
            TotalAchievementsSet(aCounterData[StringTable.Get(-1558455647), 0u].UInt32Value);
            GamesSet(aCounterData[StringTable.Get(-1558455665), 0u].UInt32Value);
            FriendsSet(aCounterData[StringTable.Get(-1558455653), 0u].UInt32Value);
            HasValuesSet(true);
        }

        /// <summary>
        /// Writes into whatever object the caller has open, widening each uint to long.
        /// </summary>
        internal void WriteTo(IJsonWriter aCoder)
        {
            if (aCoder == null)
            {
                throw new ArgumentNullException(StringTable.Get(-1558473950));
            }
            if (HasValues)
            {
                aCoder.WriteProperty(StringTable.Get(-1558455647), (long)this.TotalAchievements);
                aCoder.WriteProperty(StringTable.Get(-1558455665), (long)this.Games);
                aCoder.WriteProperty(StringTable.Get(-1558455653), (long)this.Friends);
            }
        }

        /// <summary>
        /// True when any one of the three keys exists. A null object gives false.
        /// </summary>
        internal static bool HasCounters(IJsonValue aData)
        {
            return aData != null && (aData.Contains(StringTable.Get(-1558455647)) || aData.Contains(StringTable.Get(-1558455665)) || aData.Contains(StringTable.Get(-1558455653)));
        }
    }

    /// <summary>
    /// Search settings read by BuildSearchList. Limit is not used there.
    /// </summary>
    public sealed class UsersControllerSearchOptions
    {
        private SearchOperator _searchOperator;
        private UserSearchType _searchType;
        private bool _searchGlobal;
        private int _limit;

        /// <summary>
        /// Defaults to a global search, and Limit stays 0.
        /// </summary>
        public UsersControllerSearchOptions(UserSearchType searchType, SearchOperator oper)
        {
            this.SearchType = searchType;
            this.Operator = oper;
            this.SearchGlobal = true;
        }

        public UsersControllerSearchOptions(UserSearchType searchType, SearchOperator oper, bool searchGlobal, int limit)
        {
            this.SearchType = searchType;
            this.Operator = oper;
            this.SearchGlobal = searchGlobal;
            this.Limit = limit;
        }

        public SearchOperator Operator
        {
            get { return this._searchOperator; }
            set { this._searchOperator = value; }
        }

        public UserSearchType SearchType
        {
            get { return this._searchType; }
            set { this._searchType = value; }
        }

        public bool SearchGlobal
        {
            get { return this._searchGlobal; }
            set { this._searchGlobal = value; }
        }

        public int Limit
        {
            get { return this._limit; }
            set { this._limit = value; }
        }

        /// <summary>
        /// Builds a query for either login or email search. Both kinds require a non-null login
        /// term. The operator is consulted only for ByLogin: Like and Prefix add searchString under
        /// the same key, while ExactMatch matches it against the login key. Any other search type,
        /// or any other operator for ByLogin, throws ArgumentOutOfRangeException.
        /// </summary>
        internal SearchList BuildSearchList(string searchString, Game game)
        {
            SearchQuery searchList;
            switch (SearchType)
            {
                case UserSearchType.ByLogin:
                    {
                        searchList = new SearchQuery(StringTable.Get(-1558455563));
                        searchList.AddSearchTerm(StringTable.Get(-1558469236), SearchQuery.QueryValue.SearchIsNotNull);
                        switch (Operator)
                        {
                            case SearchOperator.Like:
                                searchList.AddSearchTerm(StringTable.Get(-1558455601), searchString);
                                break;
                            case SearchOperator.ExactMatch:
                                searchList.AddSearchTerm(StringTable.Get(-1558469236), searchString);
                                break;
                            case SearchOperator.Prefix:
                                searchList.AddSearchTerm(StringTable.Get(-1558455601), searchString);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException(StringTable.Get(-1558455513));
                        }
                    }

                    break;
                case UserSearchType.ByEmail:
                    {
                        // Takes no operator into account. The email is always added as a plain
                        // term next to the non-null login term.
                        searchList = new SearchQuery(StringTable.Get(-1558455498));
                        searchList.AddSearchTerm(StringTable.Get(-1558469192), searchString);
                        searchList.AddSearchTerm(StringTable.Get(-1558469236), SearchQuery.QueryValue.SearchIsNotNull);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException(StringTable.Get(-1558455552));
            }
            // A non-global search requires a game with an ID, else ArgumentNullException is
            // thrown, and it adds that ID as a term. A global search ignores game, which may then
            // be null.
            if (SearchGlobal == false)
            {
                if (game == null || game.HasId() == false)
                {
                    throw new ArgumentNullException(StringTable.Get(-1558463415));
                }
                searchList.AddSearchTerm(StringTable.Get(-1558455535), game.ID);
            }
            return searchList;
        }
    }

    /// <summary>
    /// Event data whose browser and URL must be non-null. The source URL may be null, and none of
    /// the three can change after construction.
    /// </summary>
    public sealed class WebBrowserEventArgs : EventArgs
    {
        private IWebBrowser _browser;
        private Uri         _url;
        private string      _sourceUrl;

        public WebBrowserEventArgs(IWebBrowser browser, Uri url, string sourceUrl)
        {
            if (browser == null)
            {
                throw new ArgumentNullException(StringTable.Get(-1558455435));
            }
            if (url == null)
            {
                throw new ArgumentNullException(StringTable.Get(-1558468094));
            }
            BrowserSet(browser);
            UrlSet(url);
            SourceUrlSet(sourceUrl);
        }

        public IWebBrowser Browser
        {
            get { return this._browser; }
        }

        private void BrowserSet(IWebBrowser aBrowser)
        {
            this._browser = aBrowser;
        }

        public Uri Url
        {
            get { return this._url; }
        }

        private void UrlSet(Uri aUrl)
        {
            this._url = aUrl;
        }

        public string SourceUrl
        {
            get { return this._sourceUrl; }
        }

        private void SourceUrlSet(string aSourceUrl)
        {
            this._sourceUrl = aSourceUrl;
        }
    }
}
