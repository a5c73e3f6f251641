/*
 * Collects the settings for a game client through chained setter calls and turns them into a
 * GameDescriptor, an AwardList and a set of client flags. Game identity comes from SetGame. Score
 * formatter, award content, its checksum and per-language award localizations can be given as
 * strings, streams, embedded assembly resources or application content URIs, and every form ends
 * in the same string- or stream-based setters. Order matters: SetGame must run before a score
 * formatter is set, and a checksum is computed as soon as award content arrives but only checked
 * later, in BuildAwards. A builder made with the internal constructor carries a prebuilt
 * descriptor and award list, which BuildConfiguration and BuildAwards return in place of anything
 * set later.
 */
namespace Pridavex.GarneMex.API
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows;
    using System.Windows.Resources;
    using System.Windows.Threading;
    using Pridavex.GarneMex.API.Model;

    /// <summary>
    /// Fluent setters return this so calls can be chained; the internal Build and Get methods are
    /// what the client reads once setup is done.
    /// </summary>
    public sealed class ConfigurationBuilder
    {
        #region Option names

        public const string UnityGameObject = "UnityGameObject";
        public const string UnityDisableImeiAndAndroidID = "UnityDisableImeiAndAndroidID";
        public const string XnaGameObject = "XnaGameObject";
        public const string SilverlightPhoneApplicationFrame = "SilverlightPhoneApplicationFrame";
        public const string AutodetectCultures = "AutodetectCultures";

        #endregion

        #region Fields

        /// <summary>
        /// Language codes that SetAwardsBundle(Uri) probes for as "&lt;code&gt;.json" files. The
        /// field is static, so replacing it through SetOption changes the list for every builder in
        /// the process, not just this one.
        /// </summary>
        private static string[] s_defaultBundleLocalizations =
            new string[]
                {
                    "en", "de", "ja", "zh", "fr", "es", "it", "pt", "ru", "ko"
                };

        // User metadata and login options
        private GameIcon m_userMetadata;
        /// <summary>
        /// Set only through SetOption with the DisableUserCreation name; GetOption returns it even
        /// when it was never set, as false.
        /// </summary>
        private bool m_userCreationDisabled;

        // Prebuilt game configuration
        private readonly GameDescriptor m_configuration;

        // Represents Game configuration.
        private string m_gameName;
        /// <summary>
        /// Required by BuildConfiguration unless a prebuilt descriptor exists; SetGame rejects a
        /// null version.
        /// </summary>
        private Version m_gameVersion;
        private string m_gameID;
        private string m_gameSecret;
        private string m_gameCurrency;
        /// <summary>
        /// Captured by the ScoreFormatter when it is created, so a later SetGame with a different
        /// mode count does not change a formatter already built.
        /// </summary>
        private int m_gameModeCount;
        private CultureInfo m_gameCultureInfo;
        private string m_gameDescription;
        private string m_gamePublisherName;
        private string m_gameImageURL;
        private string m_gameDownloadURL;
        /// <summary>
        /// Passed to both GameDescriptor constructors in BuildConfiguration.
        /// </summary>
        private object m_userAccessToken;

        // Score formatter
        private ScoreFormatter m_scoreFormatter;

        /// <summary>
        /// Lazily filled with a default dispatcher by GetEventDispatcher when nothing was set.
        /// </summary>
        private IEventDispatcher m_dispatcher;
        private IHttpConfiguration m_fallbackEndpoint;

        // Awards
        private readonly AwardList m_awardList;
        private List<AwardLocalization> m_awardsBundleLocalizations;
        /// <summary>
        /// Raw award text, read as UTF-8 when it comes from a stream.
        /// </summary>
        private string m_awardsContent;
        /// <summary>
        /// Lowercase hex SHA-1 of the content plus salt, or null when there was no checksum or no
        /// content to check.
        /// </summary>
        private string m_awardsContentChecksumCalculated;
        /// <summary>
        /// Checksum text exactly as supplied; compared in BuildAwards without regard to case.
        /// </summary>
        private string m_awardsContentChecksum;

        /// <summary>
        /// Not range-checked; the public constructors leave it at 0 until SetTimeout is called.
        /// </summary>
        private int m_timeout;
        private bool m_persistenceEnabled;

        // Endpoints
        private IHttpConfiguration m_mainEndpoint;
        private IHttpConfiguration m_statsEndpoint;
        private IHttpConfiguration m_requestEndpoint;

        // General services.
        private bool m_sandboxEnabled;
        private string m_userAgent;
        private bool m_autoSubmit;
        private bool m_skipCredentials;

        #endregion

        #region Construction

        /// <summary>
        /// Starts with persistence on, the default user agent and auto-submit on; no game is set,
        /// so SetGame must follow before BuildConfiguration can succeed.
        /// </summary>
        public ConfigurationBuilder()
        {
            SetPersistenceEnabled(true);
            SetUserAgent(PridavexManager.DefaultUserAgent);
            SetAutoSubmit(true);
        }

        /// <summary>
        /// Forwards to the full constructor with a null culture.
        /// </summary>
        public ConfigurationBuilder
            (string name, Version version, string gameID, string secret, string currency)
            : this(name, version, gameID, secret, currency, null)
        {
        }

        /// <summary>
        /// Sets the same defaults as the parameterless constructor, then runs SetGame with a mode
        /// count of 0, so a null version, and unless credentials are skipped a null ID, secret or
        /// currency, throws here.
        /// </summary>
        public ConfigurationBuilder
            (string name, Version version, string gameID, string secret, string currency,
             CultureInfo cultureInfo)
        {
            SetPersistenceEnabled(true);
            SetUserAgent(PridavexManager.DefaultUserAgent);
            SetAutoSubmit(true);

            SetGame(name, version, gameID, secret, currency, 0, cultureInfo);
        }

        /// <summary>
        /// Wraps an existing configuration and award list; BuildConfiguration and BuildAwards
        /// return these two unchanged, so game and award setters on this builder have no effect on
        /// what they produce.
        /// </summary>
        internal ConfigurationBuilder
            (GameDescriptor configuration, AwardList awardList, IEventDispatcher eventDispatcher,
             int timeout, string userAgent, bool autoSubmit)
        {
            // Because m_gameID and m_gameSecret stay unset here, SetScoreFormatterContent throws
            // on a builder made this way.
            m_configuration = configuration;
            m_awardList = awardList;
            SetDispatcherInternal(eventDispatcher);
            Timeout = timeout;
            SetPersistenceEnabled(true);
            // An empty or null user agent falls back to the same default as the public
            // constructors.
            SetUserAgent(string.IsNullOrEmpty(userAgent) ? PridavexManager.DefaultUserAgent : userAgent);
            SetAutoSubmit(autoSubmit);
        }

        #endregion

        #region SetGame methods

        /// <summary>
        /// Builds a Version from major and minor, e.g. 1 and 2 give 1.2, and uses mode count 0 with
        /// no culture.
        /// </summary>
        public ConfigurationBuilder SetGame
            (string name, int major, int minor, string gameID, string secret, string currency)
        {
            return SetGame(name, new Version(major, minor), gameID, secret, currency, 0, null);
        }

        public ConfigurationBuilder SetGame
            (string name, Version version, string gameID, string secret, string currency)
        {
            return SetGame(name, version, gameID, secret, currency, 0, null);
        }

        public ConfigurationBuilder SetGame
            (string name, Version version, string gameID, string secret, string currency, int modeCount)
        {
            return SetGame(name, version, gameID, secret, currency, modeCount, null);
        }

        /// <summary>
        /// Stores all seven values at once, overwriting any earlier game settings. The version is
        /// always required; ID, secret and currency are null-checked only when credentials are not
        /// skipped. Empty strings pass these checks, but SetScoreFormatterContent later needs a
        /// non-empty ID and secret. The name is not checked and may be null.
        /// </summary>
        public ConfigurationBuilder SetGame
            (string name, Version version, string gameID, string secret, string currency,
             int modeCount, CultureInfo cultureInfo)
        {
            if (null == version)
            {
                throw new ArgumentNullException("version");
            }
            if (false == GetSkipCredentials())
            {
                if (null == gameID)
                {
                    throw new ArgumentNullException("gameID");
                }
                if (null == secret)
                {
                    throw new ArgumentNullException("secret");
                }
                if (null == currency)
                {
                    throw new ArgumentNullException("currency");
                }
            }

            m_gameName = name;
            m_gameVersion = version;
            m_gameID = gameID;
            m_gameSecret = secret;
            m_gameCurrency = currency;
            m_gameModeCount = modeCount;
            m_gameCultureInfo = cultureInfo;

            return this;
        }

        /// <summary>
        /// Stored as given, including null, and passed to GameDescriptor by BuildConfiguration.
        /// </summary>
        public ConfigurationBuilder SetDescription(string description)
        {
            m_gameDescription = description;
            return this;
        }

        /// <summary>
        /// All three values are stored as given; none are validated.
        /// </summary>
        public ConfigurationBuilder SetPublisher
            (string publisherName, string imageURL, string downloadURL)
        {
            m_gamePublisherName = publisherName;
            m_gameImageURL = imageURL;
            m_gameDownloadURL = downloadURL;
            return this;
        }

        /// <summary>
        /// Uses the URI's OriginalString, so the text is kept as passed rather than normalized; a
        /// null URI stores a null image URL.
        /// </summary>
        public ConfigurationBuilder SetPublisher
            (string publisherName, Uri imageUri, string downloadURL)
        {
            return SetPublisher
                (publisherName, (null == imageUri) ? null : imageUri.OriginalString, downloadURL);
        }

        #endregion

        #region Timeout

        /// <summary>
        /// Plain storage with no validation; negative or zero values are kept as given.
        /// </summary>
        public int Timeout
        {
            get
            {
                return m_timeout;
            }
            set
            {
                m_timeout = value;
            }
        }

        public ConfigurationBuilder SetTimeout(int timeout)
        {
            Timeout = timeout;
            return this;
        }

        #endregion

        #region SetScoreFormatterContent methods

        /// <summary>
        /// GetManifestResourceStream returns null when no resource has that name, so callers get a
        /// null stream rather than an exception for a missing resource.
        /// </summary>
        private static Stream GetResourceStream(string resourceName, Assembly assembly)
        {
            if (null == assembly)
            {
                throw new ArgumentNullException("assembly");
            }
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentNullException("resourceName");
            }

            return assembly.GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// GetCallingAssembly reports the assembly that called this method, so this overload has to
        /// be called directly from the code whose resources are meant.
        /// </summary>
        public Uri CreateResourceUri(string resourcePath)
        {
            return CreateResourceUri(resourcePath, Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Builds a "/AssemblyName;component/path" URI. For assembly MyGame, "Assets/a.json" and
        /// "/Assets/a.json" both give "/MyGame;component/Assets/a.json", since a slash is added
        /// only when the path lacks one.
        /// </summary>
        public Uri CreateResourceUri(string resourcePath, Assembly assembly)
        {
            if (null == assembly)
            {
                throw new ArgumentNullException("assembly");
            }
            if (string.IsNullOrEmpty(resourcePath))
            {
                throw new ArgumentNullException("resourcePath");
            }

            return new Uri("/" + GetAssemblyName(assembly) + ";component" +
                (('/' != resourcePath[0]) ? "/" : string.Empty) + resourcePath, UriKind.RelativeOrAbsolute);
        }

        private static string GetAssemblyName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            return fullName.Substring(0, fullName.IndexOf(','));
        }

        /// <summary>
        /// Looks the URI up in the application's resources. A null result is returned as a null
        /// stream, which lets the bundle loaders test for presence by checking for null.
        /// </summary>
        private static Stream GetContentResource(Uri contentUri)
        {
            if (null == contentUri)
            {
                throw new ArgumentNullException("contentUri");
            }

            StreamResourceInfo resource = Application.GetResourceStream(contentUri);
            if (null == resource)
            {
                return null;
            }
            return resource.Stream;
        }

        /// <summary>
        /// Requires SetGame to have stored a non-empty ID and secret first. Null or empty content
        /// clears the formatter instead of throwing. The current mode count is baked into the new
        /// formatter.
        /// </summary>
        public ConfigurationBuilder SetScoreFormatterContent(string content)
        {
            if (string.IsNullOrEmpty(m_gameID) || string.IsNullOrEmpty(m_gameSecret))
            {
                throw new InvalidOperationException(
                    "ScoreFormatter cannot be set on an updated ConfigurationBuilder, only on a new one.");
            }
            m_scoreFormatter = string.IsNullOrEmpty(content)
                ? null : new ScoreFormatter(content, m_gameModeCount);
            return this;
        }

        /// <summary>
        /// Same order rule as the string overload, but a null or zero-length stream throws instead
        /// of clearing. This is where a missing embedded resource or content URI ends up, because
        /// the lookup helpers return null for it.
        /// </summary>
        public ConfigurationBuilder SetScoreFormatterContent(Stream resourceStream)
        {
            if (string.IsNullOrEmpty(m_gameID) || string.IsNullOrEmpty(m_gameSecret))
            {
                throw new InvalidOperationException(
                    "ScoreFormatter cannot be set on an updated ConfigurationBuilder, only on a new one.");
            }
            if (null == resourceStream || 0 == resourceStream.Length)
            {
                throw new InvalidOperationException(
                    "resource steam is null or empty, ScoreFormatter content can not be set!");
            }

            m_scoreFormatter = new ScoreFormatter(resourceStream, m_gameModeCount);
            return this;
        }

        /// <summary>
        /// GetCallingAssembly is taken here so that the resource is looked up in the caller's
        /// assembly, not in this one.
        /// </summary>
        public ConfigurationBuilder SetScoreFormatterContentSource(string embeddedResourceName)
        {
            return SetScoreFormatterContentSource
                (embeddedResourceName, Assembly.GetCallingAssembly());
        }

        public ConfigurationBuilder SetScoreFormatterContentSource
            (string embeddedResourceName, Assembly assembly)
        {
            // The using block disposes the stream after the formatter has been built from it; a
            // null stream is allowed by using and is rejected inside SetScoreFormatterContent.
            using (Stream file = GetResourceStream(embeddedResourceName, assembly))
                return SetScoreFormatterContent(file);
        }

        public ConfigurationBuilder SetScoreFormatterContentSource(Uri resourceUri)
        {
            using (Stream file = GetContentResource(resourceUri))
                return SetScoreFormatterContent(file);
        }

        #endregion

        #region SetOption methods

        /// <summary>
        /// Names are matched without regard to case, and a null, empty or unknown name is ignored
        /// silently. Each recognized name validates its own value: casts to bool throw on a wrong
        /// type or on null, and object values must not be null.
        /// </summary>
        public ConfigurationBuilder SetOption(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
            {
                return this;
            }
            // Only a GameOptions instance is accepted; any other type, or null, throws
            // ArgumentNullException.
            if (IsSameName(ConfigurationOptionName.Metadata, name))
            {
                GameOptions gameOptions = value as GameOptions;
                if (null == gameOptions)
                {
                    throw new ArgumentNullException
                        (Dispatcher.GetMessage(DispatcherMessage.InvalidConfigurationValue), "value");
                }
                m_userMetadata = new GameIcon(gameOptions);
                return this;
            }
            if (IsSameName(ConfigurationOptionName.DisableUserCreation, name))
            {
                m_userCreationDisabled = (bool) value;
                return this;
            }
            // InitialUserLogin and LoginCredentials both write the same m_userMetadata field as
            // Metadata, so whichever of the three is set last replaces the others.
            if (IsSameName(ConfigurationOptionName.InitialUserLogin, name))
            {
                if (null == value)
                {
                    throw new ArgumentNullException
                        (Dispatcher.GetMessage(DispatcherMessage.InvalidConfigurationValue), "value");
                }
                m_userMetadata = new GameIcon(value);
                return this;
            }
            if (IsSameName(ConfigurationOptionName.LoginCredentials, name))
            {
                if (null == value)
                {
                    throw new ArgumentNullException
                        (Dispatcher.GetMessage(DispatcherMessage.InvalidConfigurationValue), "value");
                }
                m_userMetadata = new GameIcon(value);
                return this;
            }
            // A non-empty string array replaces the static language list used by
            // SetAwardsBundle(Uri), for every builder.
            if (IsSameName("CacheDoNotCheckForNewHttpResponseVersion", name))
            {
                string[] bundleLocalizations = value as string[];
                if (null == bundleLocalizations ||
                    0 == bundleLocalizations.Length)
                {
                    throw new ArgumentNullException
                        (Dispatcher.GetMessage(DispatcherMessage.InvalidConfigurationValue),
                         "cacheDoNotCheckForHttpResponseVersion");
                }
                s_defaultBundleLocalizations = bundleLocalizations;
                return this;
            }
            // The value is unboxed to bool and stored as the flag later read through
            // GetSandboxEnabled.
            if (IsSameName(UnityDisableImeiAndAndroidID, name))
            {
                SetSandboxEnabled((bool) value);
                return this;
            }
            return this;
        }

        /// <summary>
        /// Returns early on a null or empty name, then forwards name and value to the two-argument
        /// overload.
        /// </summary>
        public ConfigurationBuilder SetOption(string name, object value, bool state)
        {
            if (string.IsNullOrEmpty(name))
            {
                return this;
            }
            SetOption(name, value);
            return this;
        }

        /// <summary>
        /// Returns defaultValue for a null, empty or unknown name, and for the metadata and login
        /// names while no metadata is stored. A stored value that does not match T throws
        /// InvalidCastException from the cast.
        /// </summary>
        public T GetOption<T>(string name, T defaultValue)
        {
            if (string.IsNullOrEmpty(name))
            {
                return defaultValue;
            }

            if (IsSameName(ConfigurationOptionName.Metadata, name) && m_userMetadata != null)
            {
                return (T) m_userMetadata.ReleaseValue();
            }
            if (IsSameName(ConfigurationOptionName.DisableUserCreation, name))
            {
                return (T) (object) m_userCreationDisabled;
            }
            if (IsSameName(ConfigurationOptionName.InitialUserLogin, name) && m_userMetadata != null)
            {
                return (T) m_userMetadata.GetValue();
            }
            if (IsSameName(ConfigurationOptionName.LoginCredentials, name) && m_userMetadata != null)
            {
                return (T) m_userMetadata.GetValue();
            }
            // Hands back the event dispatcher, creating the default one if none was set, so
            // calling this can change builder state.
            if (IsSameName(ConfigurationOptionName.UnityGameObject, name))
            {
                return (T) (object) GetEventDispatcher();
            }
            // T must be exactly ILogProvider, not a base or derived type; each call returns a new
            // provider.
            if (IsSameName(ConfigurationOptionName.XnaGameObject, name))
            {
                if (typeof(T) != typeof(ILogProvider))
                {
                    throw new InvalidCastException(ErrorMessages.InvalidCast);
                }

                return (T) (object) new LogProvider(null);
            }
            if (IsSameName(ConfigurationOptionName.SilverlightPhoneApplicationFrame, name))
            {
                if (typeof(T) != typeof(ILogProvider))
                {
                    throw new InvalidCastException(ErrorMessages.InvalidCast);
                }

                return (T) (object) new LogProvider("SilverlightPhoneApplicationFrame");
            }

            return defaultValue;
        }

        /// <summary>
        /// Uses an invariant-culture, case-insensitive comparison, so for example
        /// "unitydisableimeiandandroidid" matches the UnityDisableImeiAndAndroidID constant.
        /// </summary>
        private static bool IsSameName(string s1, string s2)
        {
            return (0 == string.Compare(s1, s2, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion

        #region Clear storage

        /// <summary>
        /// This and the other Clear methods call static members of EncryptedFileStore and read no
        /// field of this builder, so the result does not depend on how the builder is set up.
        /// </summary>
        public void ClearSessionPersistentStorage()
        {
            EncryptedFileStore.ClearSession();
        }

        public void ClearAchievementsStorage()
        {
            EncryptedFileStore.ClearAchievements();
        }

        public void ClearGameItemsStorage()
        {
            EncryptedFileStore.ClearGameItems();
        }

        public void ClearPaymentsStorage()
        {
            EncryptedFileStore.ClearPayments();
        }

        public void ClearNewsStorage()
        {
            EncryptedFileStore.ClearNews();
        }

        public void ClearFailedScores()
        {
            EncryptedFileStore.ClearFailedScores();
        }

        #endregion

        #region Award methods

        /// <summary>
        /// Null content throws, while a null checksum is allowed and turns the integrity check off.
        /// The checksum is computed now, but the comparison is left to BuildAwards.
        /// </summary>
        public ConfigurationBuilder SetAwardsContent(string content, string checksum)
        {
            if (null == content)
            {
                throw new ArgumentNullException("content");
            }

            m_awardsContent = content;
            m_awardsContentChecksum = checksum;

            CalculateAndCompareAwardsChecksum();
            return this;
        }

        /// <summary>
        /// The content stream must be non-empty. A checksum stream may be absent, but when one is
        /// given it must not be empty. Both are read fully as UTF-8 text before the checksum is
        /// recomputed.
        /// </summary>
        public ConfigurationBuilder SetAwardsContent(Stream contentStream, Stream checksumStream)
        {
            if (null == contentStream || 0 == contentStream.Length)
            {
                throw new InvalidOperationException("ContentStream is null or empty.");
            }
            if (null != checksumStream && 0 == checksumStream.Length)
            {
                throw new InvalidOperationException("ChecksumStream is empty.");
            }

            // Disposing the reader also closes the stream it wraps, so the caller's stream cannot
            // be read again after this call.
            using (StreamReader contentReader = new StreamReader(contentStream, Encoding.UTF8))
            {
                m_awardsContent = contentReader.ReadToEnd();
            }
            if (null != checksumStream)
            {
                using (
                    StreamReader checksumReader = new StreamReader(checksumStream, Encoding.UTF8))
                {
                    m_awardsContentChecksum = checksumReader.ReadToEnd();
                }
            }

            CalculateAndCompareAwardsChecksum();
            return this;
        }

        /// <summary>
        /// An empty or null checksum resource name gives a null checksum stream, so the content is
        /// loaded without an integrity check. A missing content resource yields null and throws in
        /// SetAwardsContent.
        /// </summary>
        public ConfigurationBuilder SetAwardsSource
            (string contentEmbeddedResourceName, string checksumEmbeddedResourceName, Assembly assembly)
        {
            using (Stream contentFile = GetResourceStream(contentEmbeddedResourceName, assembly))
            using (
                Stream checksumFile = string.IsNullOrEmpty(checksumEmbeddedResourceName)
                ? null : GetResourceStream(checksumEmbeddedResourceName, assembly))
                return SetAwardsContent(contentFile, checksumFile);
        }

        /// <summary>
        /// A missing URI resource comes back as null. For the content this throws in
        /// SetAwardsContent; for the checksum, as for no checksum URI, it only means no check is
        /// done.
        /// </summary>
        public ConfigurationBuilder SetAwardsSource(Uri contentResourceUri, Uri checksumResourceUri)
        {
            // A null content URI throws ArgumentNullException from GetContentResource before
            // anything is read.
            using (Stream contentFile = GetContentResource(contentResourceUri))
            using (Stream checksumFile = null == checksumResourceUri ? null : GetContentResource(checksumResourceUri))
                return SetAwardsContent(contentFile, checksumFile);
        }

        /// <summary>
        /// Captures the caller's assembly here, since GetCallingAssembly inside the three-argument
        /// overload would report this assembly instead.
        /// </summary>
        public ConfigurationBuilder SetAwardsSource
            (string contentEmbeddedResourceName, string checksumEmbeddedResourceName)
        {
            return SetAwardsSource
                (contentEmbeddedResourceName, checksumEmbeddedResourceName,
                 Assembly.GetCallingAssembly());
        }

        /// <summary>
        /// Computes a lowercase hex SHA-1 over the UTF-8 content bytes, minus CR bytes, followed by
        /// the UTF-8 salt from AwardList. It leaves null when either the checksum or the content is
        /// missing, which tells BuildAwards to skip the check.
        /// </summary>
        private void CalculateAndCompareAwardsChecksum()
        {
            if (null == m_awardsContentChecksum || string.IsNullOrEmpty(m_awardsContent))
            {
                m_awardsContentChecksumCalculated = null;
                return;
            }

            // Content "a\r\nb" is hashed as the bytes of "a\nb" followed by the salt, so Windows
            // and Unix line endings give the same checksum.
            byte[] contentBytes = Encoding.UTF8.GetBytes(m_awardsContent);
            byte[] checksumSaltBytes = Encoding.UTF8.GetBytes(AwardList.ChecksumSalt);
            byte[] checksumCalculatedBytes;

            using (MemoryStream contentWithSaltStream = new MemoryStream())
            {
                // Skip CR (0x0D) bytes so that line endings do not affect the checksum.
                for (int i = 0; i < contentBytes.Length; i++)
                {
                    if (0x0D != contentBytes[i])
                    {
                        contentWithSaltStream.WriteByte(contentBytes[i]);
                    }
                }
                contentWithSaltStream.Write(checksumSaltBytes, 0, checksumSaltBytes.Length);
                // Rewinds the stream after writing; without this ComputeHash would start at the
                // end and hash nothing.
                contentWithSaltStream.Seek(0, SeekOrigin.Begin);
                using (SHA1 sha1 = new SHA1Managed())
                {
                    checksumCalculatedBytes = sha1.ComputeHash(contentWithSaltStream);
                }
            }

            StringBuilder checksumCalculatedText = new StringBuilder();
            for (int i = 0; i < checksumCalculatedBytes.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, e.g. 0x0A gives "0a", so SHA-1's 20
                // bytes give 40 characters.
                checksumCalculatedText.Append(checksumCalculatedBytes[i].ToString("x02"));
            }
            m_awardsContentChecksumCalculated = checksumCalculatedText.ToString();
        }

        /// <summary>
        /// Wraps the language ID and text in an AwardLocalization and adds it to the list in the
        /// same way the stream overloads do.
        /// </summary>
        public ConfigurationBuilder SetAwardsLocalization
            (bool defaultLocalization, string languageID, string content)
        {
            return SetAwardsLocalization(defaultLocalization, new AwardLocalization(languageID, content));
        }

        /// <summary>
        /// Rejects a null or empty stream here, so a missing embedded resource or content URI fails
        /// with InvalidOperationException.
        /// </summary>
        public ConfigurationBuilder SetAwardsLocalization
            (bool defaultLocalization, string languageID, Stream contentStream)
        {
            if (null == contentStream || 0 == contentStream.Length)
            {
                throw new InvalidOperationException("ContentStream is null or empty.");
            }

            return SetAwardsLocalization
                (defaultLocalization, new AwardLocalization(languageID, contentStream));
        }

        /// <summary>
        /// Creates the list on first use. A default localization is put at index 0 and others are
        /// appended, so after adding "de", then "fr" as default, then "ja", the order is fr, de,
        /// ja. If two defaults are added, the one added last comes first.
        /// </summary>
        private ConfigurationBuilder SetAwardsLocalization
            (bool defaultLocalization, AwardLocalization localization)
        {
            if (null == localization)
            {
                throw new ArgumentNullException("localization");
            }

            if (null == m_awardsBundleLocalizations)
            {
                m_awardsBundleLocalizations = new List<AwardLocalization>();
            }

            if (defaultLocalization)
            {
                m_awardsBundleLocalizations.Insert(0, localization);
            }
            else
            {
                m_awardsBundleLocalizations.Add(localization);
            }

            return this;
        }

        /// <summary>
        /// A null stream from a missing resource is passed on and rejected by the stream overload.
        /// </summary>
        public ConfigurationBuilder SetAwardsLocalizationSource
            (string languageID, string embeddedResouceName, Assembly assembly, bool defaultLocalization)
        {
            using (Stream contentFile = GetResourceStream(embeddedResouceName, assembly))
                return SetAwardsLocalization(defaultLocalization, languageID, contentFile);
        }

        /// <summary>
        /// Captures the calling assembly here so that the lookup targets the caller's resources.
        /// </summary>
        public ConfigurationBuilder SetAwardsLocalizationSource
            (string languageID, string embeddedResouceName, bool defaultLocalization)
        {
            return SetAwardsLocalizationSource
                (languageID, embeddedResouceName, Assembly.GetCallingAssembly(), defaultLocalization);
        }

        /// <summary>
        /// Same as the overload above with defaultLocalization false, so the localization is
        /// appended rather than put first.
        /// </summary>
        public ConfigurationBuilder SetAwardsLocalizationSource
            (string languageID, string embeddedResouceName)
        {
            return SetAwardsLocalizationSource
                (languageID, embeddedResouceName, Assembly.GetCallingAssembly(), false);
        }

        /// <summary>
        /// Checks the URI before calling GetContentResource so that a null URI fails with this
        /// parameter's name.
        /// </summary>
        public ConfigurationBuilder SetAwardsLocalizationSource
            (string languageID, Uri resouceUri, bool defaultLocalization)
        {
            if (null == resouceUri)
            {
                throw new ArgumentNullException("resouceUri");
            }

            using (Stream contentFile = GetContentResource(resouceUri))
                return SetAwardsLocalization(defaultLocalization, languageID, contentFile);
        }

        public ConfigurationBuilder SetAwardsLocalizationSource(string languageID, Uri resouceUri)
        {
            return SetAwardsLocalizationSource(languageID, resouceUri, false);
        }

        #region SetAwardsBundle methods

        /// <summary>
        /// Passes no default language, so every localization found is appended in resource-name
        /// order.
        /// </summary>
        public ConfigurationBuilder SetAwardsBundle(string resourceBundlePath)
        {
            return SetAwardsBundle(
                resourceBundlePath, Assembly.GetCallingAssembly(),
                null);
        }

        public ConfigurationBuilder SetAwardsBundle(string resourceBundlePath, string defaultLocalizationLanguageID)
        {
            return SetAwardsBundle(
                resourceBundlePath, Assembly.GetCallingAssembly(),
                defaultLocalizationLanguageID);
        }

        /// <summary>
        /// Loads the main award content first and throws if neither content form is found. It then
        /// registers each resource whose name starts with the bundle path and ends in ".json",
        /// using the text after its last dot, before ".json", as the language ID. For example
        /// "Game.Awards.de.json" registers "de".
        /// </summary>
        public ConfigurationBuilder SetAwardsBundle(
            string resourceBundlePath, Assembly assembly, string defaultLocalizationLanguageID)
        {
            if (null == assembly)
            {
                throw new ArgumentNullException("assembly");
            }

            // An assembly with no embedded resources fails here, before any bundle name is probed.
            string[] embeddedResourceNames = assembly.GetManifestResourceNames();
            if (null == embeddedResourceNames || 0 == embeddedResourceNames.Length)
            {
                throw new InvalidOperationException("There are no embedded resources in the assembly.");
            }

            // First, try loading the default bundle.
            TrySetAwardsWithDefaultResourceNames(resourceBundlePath, assembly, embeddedResourceNames);

            // Next, register every localization that is embedded in this bundle.
            foreach (string resourceName in embeddedResourceNames)
            {
                if (resourceName.StartsWith(resourceBundlePath))
                {
                    string languageId = GetLanguageIdFromBundleName(resourceName);
                    if (!string.IsNullOrEmpty(languageId))
                    {
                        // Only a language that matches the requested default, ignoring case, is
                        // put at the front of the list; when no default was given, every
                        // localization is appended.
                        bool isDefaultLocalization =
                            (!string.IsNullOrEmpty(defaultLocalizationLanguageID) &&
                             string.Compare
                                 (languageId, defaultLocalizationLanguageID,
                                  StringComparison.InvariantCultureIgnoreCase) ==
                             0);
                        this.SetAwardsLocalizationSource(languageId, resourceName, assembly, isDefaultLocalization);
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Prefers the content and sha1 pair, and uses it only when both exist. Otherwise it falls
        /// back to the JSON bundle without a checksum. If neither is present it throws. With path
        /// "Game.Awards" the names probed are "Game.Awards.awards_bundle.content",
        /// "Game.Awards.awards_bundle.sha1" and "Game.Awards.awards_bundle.json".
        /// </summary>
        private void TrySetAwardsWithDefaultResourceNames
            (string resourceBundlePath, Assembly assembly, string[] embeddedResourceNames)
        {
            //1) Try loading awards_bundle.content and awards_bundle.sha1
            string contentResourceName = GetResourceName(resourceBundlePath, "awards_bundle.content");
            string checksumResourceName = GetResourceName(resourceBundlePath, "awards_bundle.sha1");
            if (true == IsEmbeddedResourceAvailable(embeddedResourceNames, contentResourceName) &&
                true == IsEmbeddedResourceAvailable(embeddedResourceNames, checksumResourceName))
            {
                SetAwardsSource(contentResourceName, checksumResourceName, assembly);
                return;
            }

            //2) Try loading awards_bundle.json
            string jsonResourceName = GetResourceName(resourceBundlePath, "awards_bundle.json");
            if (true == IsEmbeddedResourceAvailable(embeddedResourceNames, jsonResourceName))
            {
                SetAwardsSource(jsonResourceName, null, assembly);
                return;
            }

            throw new InvalidOperationException("Can't find neither awards_bundle.json nor awards_bundle.content.");
        }

        /// <summary>
        /// Passes no default language, so every localization found is appended in the order of the
        /// static language list.
        /// </summary>
        public ConfigurationBuilder SetAwardsBundle(Uri resourceBundleLocation)
        {
            return SetAwardsBundle(resourceBundleLocation, null);
        }

        /// <summary>
        /// Unlike the assembly variant, content URIs cannot be listed, so this probes
        /// "&lt;code&gt;.json" for each code in the static language list and silently skips codes
        /// whose file is absent.
        /// </summary>
        public ConfigurationBuilder SetAwardsBundle(Uri resourceBundleLocation, string defaultLocalizationLanguageID)
        {
            if (null == resourceBundleLocation)
            {
                throw new ArgumentNullException("resourceBundleLocation");
            }

            // First, try loading the default bundle.
            TrySetAwardsWithDefaultResourceNames(resourceBundleLocation);

            // Next, we iterate through a list of default languages to see if they exist in this bundle.
            for
                (int i = 0;
                 i < s_defaultBundleLocalizations.Length;
                 ++i)
            {
                string languageId = s_defaultBundleLocalizations[i];
                // With location "/Game;component/Awards" and code "de" this probes
                // "/Game;component/Awards/de.json".
                Uri locFile = CreateUri(resourceBundleLocation, languageId + ".json");
                using (Stream locStream = GetContentResource(locFile))
                {
                    if (null != locStream)
                    {
                        bool isDefaultLocalization =
                            (!string.IsNullOrEmpty(defaultLocalizationLanguageID) &&
                             string.Compare(languageId, defaultLocalizationLanguageID,
                                            StringComparison.InvariantCultureIgnoreCase) ==
                             0);
                        this.SetAwardsLocalization
                            (isDefaultLocalization, new AwardLocalization(languageId, locStream));
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Opens both the content and checksum URIs. When only one of them exists, it falls through
        /// to the JSON file, because the pair is used only as a whole.
        /// </summary>
        private void TrySetAwardsWithDefaultResourceNames(Uri resourceBundleLocation)
        {
            //1) Try loading awards_bundle.content and awards_bundle.sha1
            Uri contentFile = CreateUri(resourceBundleLocation, "awards_bundle.content");
            Uri checksumFile = CreateUri(resourceBundleLocation, "awards_bundle.sha1");
            using (Stream contentStream = GetContentResource(contentFile))
            using (Stream checksumStream = GetContentResource(checksumFile))
            {
                if (null != contentStream && null != checksumStream)
                {
                    SetAwardsContent(contentStream, checksumStream);
                    return;
                }
            }

            //2) Try loading awards_bundle.json
            Uri jsonFile = CreateUri(resourceBundleLocation, "awards_bundle.json");
            using (Stream jsonFileStream = GetContentResource(jsonFile))
            {
                if (null != jsonFileStream)
                {
                    SetAwardsContent(jsonFileStream, null);
                    return;
                }
            }

            throw new InvalidOperationException("Can't find neither awards_bundle.json nor awards_bundle.content.");
        }

        /// <summary>
        /// Strips ".json" and returns the text after the last remaining dot, or the whole rest when
        /// there is none. "Game.Awards.fr.json" gives "fr", "fr.json" gives "fr", and any name not
        /// ending in ".json" gives null.
        /// </summary>
        private static string GetLanguageIdFromBundleName(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentNullException("resourceName");
            }

            const string bundleExtension = ".json";

            if (resourceName.EndsWith(bundleExtension))
            {
                string languageId = resourceName.Substring(0, resourceName.Length - bundleExtension.Length);
                int iDotAt = languageId.LastIndexOf('.');
                if (iDotAt >= 0)
                {
                    return languageId.Substring(iDotAt + 1);
                }
                return languageId;
            }
            return null;
        }

        /// <summary>
        /// Joins with a dot as embedded resource names do, e.g. "Game.Awards" and "x.json" give
        /// "Game.Awards.x.json"; an empty prefix returns the suffix alone.
        /// </summary>
        private static string GetResourceName(string prefix, string suffix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                return suffix;
            }
            return prefix + "." + suffix;
        }

        /// <summary>
        /// Joins the base and the item with one slash, adding it only when the base lacks a
        /// trailing slash. An item starting with '/' is rejected, so this always produces a path
        /// under the base. A null base makes the item a URI on its own.
        /// </summary>
        private static Uri CreateUri(Uri baseUri, string item)
        {
            if (null == baseUri)
            {
                return new Uri(item, UriKind.RelativeOrAbsolute);
            }

            if (string.IsNullOrEmpty(item))
            {
                throw new ArgumentNullException("item");
            }
            if ('/' == item[0])
            {
                throw new ArgumentOutOfRangeException("item");
            }

            string uriBase = baseUri.OriginalString;
            if (uriBase.Length > 0 && uriBase[uriBase.Length - 1] == '/')
            {
                return new Uri(uriBase + item, UriKind.RelativeOrAbsolute);
            }
            return new Uri(uriBase + "/" + item, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// A linear scan that ignores case, so "awards_bundle.JSON" in the assembly counts as a
        /// match for "awards_bundle.json".
        /// </summary>
        private static bool IsEmbeddedResourceAvailable(IEnumerable<string> resourceNames, string matchResourceName)
        {
            foreach (string resourceName in resourceNames)
            {
                if (0 == string.Compare(resourceName, matchResourceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #endregion

        /// <summary>
        /// A PridavexClient is rejected as its own dispatcher.
        /// </summary>
        public void SetDispatcher(IEventDispatcher dispatcher)
        {
            // Both the other overloads end here, so the null and type checks cover dispatchers
            // built from a DependencyObject or a Dispatcher too.
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            if (dispatcher is PridavexClient)
            {
                throw new ArgumentException
                    (ErrorMessages.InvalidDispatcherInstance, "dispatcher");
            }
            SetDispatcherInternal(dispatcher);
        }

        /// <summary>
        /// The factory wraps the object in an IEventDispatcher, and the result then passes through
        /// the same checks as a dispatcher set directly.
        /// </summary>
        public void SetDispatcher(System.Windows.DependencyObject dependencyObject)
        {
            SetDispatcher(DispatcherFactory.CreateInstance(dependencyObject));
        }

        public void SetDispatcher(System.Windows.Threading.Dispatcher dispatcher)
        {
            SetDispatcher(DispatcherFactory.CreateInstance(dispatcher));
        }

        /// <summary>
        /// A prebuilt descriptor wins outright. Otherwise a version is required. With credentials
        /// skipped the descriptor is built without the game ID, score formatter or mode count;
        /// without skipping, ID, secret and currency must all be non-null.
        /// </summary>
        internal GameDescriptor BuildConfiguration()
        {
            if (m_configuration != null)
            {
                return m_configuration;
            }
            if (m_gameVersion == null)
            {
                throw new InvalidOperationException(ErrorMessages.MissingUpdatedGameVersion);
            }
            if (GetSkipCredentials())
            {
                return new GameDescriptor
                    (m_gameName, m_gameVersion, m_gameSecret, m_gameCurrency, m_gameCultureInfo, m_gamePublisherName,
                     m_gameDescription, m_gameImageURL, m_gameDownloadURL, m_userMetadata, m_userAccessToken);
            }
            if (null == m_gameID || null == m_gameSecret || null == m_gameCurrency)
            {
                throw new InvalidOperationException
                    ("The game information is not properly initialized. Unable to complete the PridavexClient object.");
            }
            return new GameDescriptor
                (m_gameName, m_gameVersion, m_gameID, m_gameSecret, m_gameCurrency, m_gameCultureInfo, m_scoreFormatter,
                 m_gamePublisherName, m_gameDescription, m_gameModeCount, m_gameImageURL, m_gameDownloadURL,
                 m_userMetadata, m_userAccessToken);
        }

        /// <summary>
        /// A prebuilt award list wins. With no content, the list is built from the localizations
        /// alone, which may themselves be null. With a calculated checksum, the stored checksum
        /// must match it ignoring case or this throws; when no checksum was given, the content is
        /// accepted unchecked.
        /// </summary>
        internal AwardList BuildAwards()
        {
            if (m_awardList != null)
            {
                return m_awardList;
            }

            if (string.IsNullOrEmpty(m_awardsContent))
            {
                List<Award> emptyAwardList = null;
                return new AwardList(null, emptyAwardList, m_awardsBundleLocalizations);
            }
            if (null != m_awardsContentChecksumCalculated)
            {
                if ((null == m_awardsContentChecksum) ||
                    (string.Compare
                         (m_awardsContentChecksumCalculated, m_awardsContentChecksum,
                          StringComparison.InvariantCultureIgnoreCase) !=
                     0))
                {
                    throw new InvalidOperationException
                        ("AwardsList content did not pass the integrity check against the providded checksum.");
                }
            }
            return AwardList.Create(m_awardsContent, m_awardsContentChecksum, m_awardsBundleLocalizations);
        }

        /// <summary>
        /// Lazily creates the default dispatcher and keeps it, so repeated calls return the same
        /// instance until SetDispatcher replaces it.
        /// </summary>
        internal IEventDispatcher GetEventDispatcher()
        {
            if (m_dispatcher == null)
            {
                m_dispatcher = DispatcherFactory.CreateInstance();
            }
            return m_dispatcher;
        }

        /// <summary>
        /// Assigns without the null and type checks of the public SetDispatcher, which is how the
        /// internal constructor can accept whatever dispatcher it is given.
        /// </summary>
        private void SetDispatcherInternal(IEventDispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
        }

        /// <summary>
        /// Set to true by every constructor; nothing in this class turns it off.
        /// </summary>
        internal bool GetPersistenceEnabled()
        {
            return m_persistenceEnabled;
        }

        private void SetPersistenceEnabled(bool persistenceEnabled)
        {
            m_persistenceEnabled = persistenceEnabled;
        }

        /// <summary>
        /// Returns null unless the private setter has stored an endpoint; the getter does not
        /// create a default, unlike the fallback endpoint.
        /// </summary>
        internal IHttpConfiguration GetMainEndpoint()
        {
            return m_mainEndpoint;
        }

        private void SetMainEndpoint(IHttpConfiguration mainEndpoint)
        {
            m_mainEndpoint = mainEndpoint;
        }

        /// <summary>
        /// The fallback endpoint is created on first request and kept afterwards.
        /// </summary>
        internal IHttpConfiguration GetFallbackEndpoint()
        {
            if (m_fallbackEndpoint == null)
            {
                m_fallbackEndpoint = new ContentWriterFactory();
            }
            return m_fallbackEndpoint;
        }

        private void SetFallbackEndpoint(IHttpConfiguration fallbackEndpoint)
        {
            m_fallbackEndpoint = fallbackEndpoint;
        }

        internal IHttpConfiguration GetStatsEndpoint()
        {
            return m_statsEndpoint;
        }

        private void SetStatsEndpoint(IHttpConfiguration statsEndpoint)
        {
            m_statsEndpoint = statsEndpoint;
        }

        internal IHttpConfiguration GetRequestEndpoint()
        {
            return m_requestEndpoint;
        }

        private void SetRequestEndpoint(IHttpConfiguration requestEndpoint)
        {
            m_requestEndpoint = requestEndpoint;
        }

        /// <summary>
        /// Reads the flag written by SetOption under the UnityDisableImeiAndAndroidID name; it is
        /// false by default.
        /// </summary>
        internal bool GetSandboxEnabled()
        {
            return m_sandboxEnabled;
        }

        private void SetSandboxEnabled(bool sandboxEnabled)
        {
            m_sandboxEnabled = sandboxEnabled;
        }

        /// <summary>
        /// Never null or empty when it comes from the internal constructor, which substitutes the
        /// default user agent for such values.
        /// </summary>
        internal string GetUserAgent()
        {
            return m_userAgent;
        }

        private void SetUserAgent(string userAgent)
        {
            m_userAgent = userAgent;
        }

        /// <summary>
        /// True for builders made with the public constructors; the internal constructor takes the
        /// value from its caller.
        /// </summary>
        internal bool GetAutoSubmit()
        {
            return m_autoSubmit;
        }

        private void SetAutoSubmit(bool autoSubmit)
        {
            m_autoSubmit = autoSubmit;
        }

        /// <summary>
        /// SetGame and BuildConfiguration both branch on this flag, so it has to be set before
        /// SetGame for the ID, secret and currency checks to be skipped.
        /// </summary>
        internal bool GetSkipCredentials()
        {
            return m_skipCredentials;
        }

        private void SetSkipCredentials(bool skipCredentials)
        {
            m_skipCredentials = skipCredentials;
        }

        /// <summary>
        /// Returns the game name as stored, which is null until SetGame has been called or when a
        /// null name was passed.
        /// </summary>
        public override string ToString()
        {
            return m_gameName;
        }
    }
}
