namespace Pridavex.GarneMex.API.Model
{
    using System.Collections.Generic;

    /// <summary>The AwardList class represents a list of awards and languages.</summary>
    /// <remarks>
    /// This class stores in internal arrays all awards related to the
    /// game and the appropriate values for each supported language.
    /// The index in these arrays is to be considered relative to the
    /// sorting order.
    /// <para>
    /// An <c>AwardList</c> may, or may not, be an achievement list, a reward
    /// list or a mix of rewards and achievements, depending on the initializer.
    /// </para>
    /// </remarks>
    public sealed class AwardList : Entity
    {
        /// <summary>
        /// Keyed by award ID; filled only by InitializeFromValues, so a duplicate award ID throws
        /// ArgumentException there.
        /// </summary>
        Dictionary<string, Award>   _availableAwards;
        /// <summary>
        /// Keyed by GetLanguageId() of each localization; a duplicate name or code throws
        /// ArgumentException on Add.
        /// </summary>
        Dictionary<string, AwardLocalization> _availableLanguages;
        AwardLocalization _defaultLanguage;

        /// <summary>
        /// Reads the list type and the award array from a document built from XML; a null response
        /// yields a null type and an empty award list.
        /// </summary>
        internal AwardList(JsonDocument response, IList<AwardLocalization> languages) :
            this(response != null ? response.GetOrAddDictionary(StringTable.Get(-1558466209)).StringValue : null,
                 response != null ? ParseAwards(response.GetOrAddDictionary(StringTable.Get(-1558466116))) : null,
                 languages)
        { }

        /// <summary>
        /// Same as the document constructor, but reads from a parsed JSON value; a null value gives
        /// an empty list.
        /// </summary>
        internal AwardList(IJsonValue jdata, IList<AwardLocalization> languages) :
            this(jdata != null ? jdata[StringTable.Get(-1558466161)].StringValue : null,
                    jdata != null ? ParseAwards(jdata[StringTable.Get(-1558466068)]) : null,
                    languages)
        { }
        
        /// <summary>
        /// The type comes from the first of two keys that is present, else null. The awards and
        /// languages are filled in later by LoadFrom, which the base constructor is handed the data
        /// for.
        /// </summary>
        internal AwardList(IJsonValue jdata) :
            base((jdata != null && jdata.Contains(StringTable.Get(-1558472257))) ? jdata[StringTable.Get(-1558472257)].StringValue : ((jdata != null && jdata.Contains(StringTable.Get(-1558466161))) ? jdata[StringTable.Get(-1558466161)].StringValue : null), jdata)
        { }

        internal AwardList(string type, List<Award> awards, IList<AwardLocalization> languages) :
            base(type)
        {
            InitializeFromValues(awards, languages);
        }

        /// <summary>
        /// Rebuilds every lookup from scratch, so LoadFrom can call it again on an existing
        /// instance. Each award is linked back to this list before it is stored.
        /// </summary>
        void InitializeFromValues(List<Award> awards, IList<AwardLocalization> languages)
        {
            _availableAwards = new Dictionary<string, Award>();

            if (awards == null)
            {
                // Empty arrays rather than null, so Count and the indexers work on a list without
                // awards.
                Awards = new Award[0];
                Identifiers = new string[0];
            }
            else
            {
                foreach (Award a in awards) {
                    a.SetAwardList(this);
                    _availableAwards.Add(a.ID, a);
                }

                // Awards keeps the given (sorted) order; index i is the sort position.
                Awards = awards.ToArray();
                Identifiers = new string[Awards.Length];
                // Identifiers is copied from the dictionary keys, so do not assume Identifiers[i]
                // belongs to Awards[i].
                _availableAwards.Keys.CopyTo(Identifiers, 0);
            }

            _availableLanguages = new Dictionary<string, AwardLocalization>();

            if (languages != null && languages.Count > 0)
            {
                foreach (AwardLocalization l in languages) {
                    _availableLanguages.Add(l.GetLanguageId(), l);
                }

                // The first language given becomes the default; LanguageIDs keeps the order of the
                // input list.
                _defaultLanguage = languages[0];
                string[] ids = new string[languages.Count];
                for (int i = 0; i < ids.Length; i++) {
                    ids[i] = languages[i].GetLanguageId();
                }
                LanguageIDs = ids;
            }
            else
            {
                // With no languages, one fallback localization with an empty second value is
                // created. This way DefaultLanguageID and GetLocalizedName always have a default
                // to use.
                _defaultLanguage = new AwardLocalization(StringTable.Get(-1558466063), string.Empty);
                _availableLanguages.Add(_defaultLanguage.GetLanguageId(), _defaultLanguage);
                string[] ids = new string[1];
                ids[0] = _defaultLanguage.GetLanguageId();
                LanguageIDs = ids;
            }
        }

        /// <summary>
        /// Appended to the award content before its SHA-1 checksum is taken (ConfigurationBuilder);
        /// a game computes the checksum file of its award content with the same salt.
        /// </summary>
        internal static readonly string ChecksumSalt = typeof(AwardList).FullName;

        /// <summary>Gets all available awards stored in this object.</summary>
        /// <remarks>
        /// The awards are sorted; their indices represent the sorting position.
        /// </remarks>
        public Award[] Awards { get; private set; }

        /// <summary>Returns the number of awards stored in this object.</summary>
        /// <value>The number of awards available.</value>
        public int Count
        {
            get { return this.Awards.Length; }
        }

        /// <summary>Gets all available identifiers stored in this object.</summary>
        /// <remarks>
        /// The identifiers are extracted from the available awards.
        /// </remarks>
        public string[] Identifiers { get; private set; }

        /// <summary>Gets or sets the ID for the default language.</summary>
        /// <value>The ID for the default language.</value>
        public string DefaultLanguageID
        {
            get {
                if (_defaultLanguage == null) {
                    return null;
                }

                return _defaultLanguage.GetLanguageId();
            }

            set
            {
                // Only a name or code already present in LanguageIDs may be set. A null value
                // throws ArgumentNullException from ContainsKey.
                if (!_availableLanguages.ContainsKey(value)) {
                    throw new System.ArgumentException(StringTable.Get(-1558466109));
                }

                _defaultLanguage = _availableLanguages[value];
            }
        }

        /// <summary>Returns the list of language IDs on which the object was initialized.</summary>
        public string[] LanguageIDs { get; private set; }

        /// <summary>Gets an associated award by its identifier.</summary>
        /// <remarks>
        /// The identifier must be among those provided by the <see cref="Identifiers"/>.
        /// </remarks>
        /// <param name="id">The identifier of the award to return.</param>
        /// <returns>The requested <c>Award</c> object.</returns>
        /// <exception cref="System.ArgumentNullException">Invalid identifier.</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Identifier not found.</exception>
        /// <seealso cref="GetAward(string)"/>
        public Award this[string id]
        {
            get { return GetAward(id); }
        }

        /// <summary>Gets an associated award by its index.</summary>
        /// <remarks>
        /// The index can range from 0 to <see cref="Count"/> - 1.
        /// </remarks>
        /// <param name="index">The index of the as award to return.</param>
        /// <returns>The requested <c>Award</c> object or <c>null</c>, if the
        /// index is out of bounds.</returns>
        public Award this[int index]
        {
            get {
                // Out-of-range indices return null instead of throwing, unlike the string indexer.
                if (index < 0 || index >= Awards.Length) {
                    return null;
                }

                return Awards[index];
            }
        }

        /// <summary>Gets the image name being used as the default <i>achieved</i> template.</summary>
        /// <value>The name being used by default for the <i>achieved</i> image.</value>
        public string DefaultAchievedImageName
        {
            get { return Award.GetAchievedImagePrefix(); }
        }

        /// <summary>Gets the image name being used as the default <i>unachieved</i> template.</summary>
        /// <value>The name being used by default for the <i>unachieved</i> image.</value>
        public string DefaultUnachievedImageName
        {
            get { return Award.GetUnachievedImagePrefix(); }
        }

        /// <summary>Provides the <c>Award</c> object for the specified identifier.</summary>
        /// <remarks>
        /// This is a convenience function equivalent to indexing by a string in this class.
        /// </remarks>
        /// <param name="id">The award identifier.</param>
        /// <returns>The requested <c>Award</c> object.</returns>
        /// <exception cref="System.ArgumentNullException">Invalid identifier.</exception>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Identifier not found.</exception>
        /// <seealso cref="this[string]"/>
        public Award GetAward(string id)
        {
            // Both null and empty throw ArgumentNullException; an unknown ID throws
            // KeyNotFoundException from the dictionary.
            if (string.IsNullOrEmpty(id)) {
                throw new System.ArgumentNullException(StringTable.Get(-1558472257));
            }

            return _availableAwards[id];
        }

        /// <summary>Generates a sorted copy list of <c>Achievement</c> objects based on the awards contained in this object.</summary>
        /// <returns>An array of <c>Achievement</c> objects in the same order as awards are sorted.</returns>
        internal Achievement[] ToAchievements()
        {
            // One new Achievement per award, in sort order; the awards themselves are not changed.
            Achievement[] achievements = new Achievement[Awards.Length];
            int n = 0;

            foreach(Award a in Awards) {
                achievements[n++] = new Achievement(a);
            }

            return achievements;
        }

        /// <summary>Resolves the specified template for the specified language.</summary>
        /// <param name="languageID">The language ID or <c>null</c> for the default language.</param>
        /// <param name="template">The template to resolve.</param>
        /// <returns>The resolved text.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">Invalid language name.</exception>
        internal string GetLocalizedName(string languageID, string template)
        {
            // Null or empty selects the default language; any other ID must be in LanguageIDs or
            // KeyNotFoundException is thrown.
            if (string.IsNullOrEmpty(languageID)) {
                return _defaultLanguage.GetText(template);
            }

            return _availableLanguages[languageID].GetText(template);
        }

        /// <summary>
        /// Content whose first character is '&lt;' is tried as XML first. If that fails or is not
        /// XML, it is parsed as JSON. Parse errors are only logged, and ArgumentException is thrown
        /// when neither format gives data.
        /// </summary>
        internal static AwardList Create(string content, string type, IList<AwardLocalization> languages)
        {
            JsonDocument response = null;
            try {
                if (!string.IsNullOrEmpty(content) && content[0] == '<') {
                    response = JsonDocument.FromXML(content);
                }
            } catch (System.Exception e) {
                Log.WriteError(StringTable.Get(-1558464979));
                Log.WriteError(e);
            }

            if (response != null) {
                return new AwardList(response, languages);
            }

            IJsonValue jdata = null;
            try {
                JsonParser reader = new JsonParser();
                jdata = reader.Read(content);
            } catch (System.Exception e) {
                Log.WriteError(StringTable.Get(-1558465001));
                Log.WriteError(e);
            }

            if (jdata != null)
            {
                // Data carrying both keys uses the self-loading constructor, which ignores the
                // supplied languages; any other JSON uses them.
                if (jdata.Contains(StringTable.Get(-1558465728)) && jdata.Contains(StringTable.Get(-1558466068))) {
                    return new AwardList(jdata);
                }
                return new AwardList(jdata, languages);
            }

            throw new System.ArgumentException(StringTable.Get(-1558464912), StringTable.Get(-1558464350));
        }

        private static List<Award> ParseAwards(IJsonNode ja)
        {
            // Anything but an array yields null, which InitializeFromValues treats as no awards.
            if (ja == null || ja.Type != JsonType.Array) {
                return null;
            }

            List<Award> awardList = new List<Award>();

            foreach (IJsonNode jawardElem in ja.ArrayItems)
            {
                // The position before sorting is passed as the award's index; Sort then reorders
                // by the Award comparison.
                awardList.Add(new Award(jawardElem, awardList.Count, true));
            }

            awardList.Sort();
            return awardList;
        }
        
        private static List<Award> ParseAwards(IJsonValue jdata)
        {
            if (jdata == null) {
                return null;
            }
            
            List<Award> awardList = new List<Award>();

            foreach (IJsonValue jawardElem in jdata.ArrayItems)
            {
                awardList.Add(new Award(jawardElem, awardList.Count, true));
            }

            awardList.Sort();
            return awardList;
        }

        internal override void LoadFrom(IJsonValue jdata)
        {
            // The two-argument indexer returns null for a missing key, so a list without awards
            // leaves a loaded instance unchanged and gives a new one no awards.
            IJsonValue jawardListElem = jdata[StringTable.Get(-1558466068), (IJsonValue)null];
            if (jawardListElem == null || !jawardListElem.IsEnumerable) {
                if (this.Awards == null) {
                    this.InitializeFromValues(null, null);
                }
                return;
            }

            List<Award> awardList = new List<Award>();
            List<AwardLocalization> languageList = new List<AwardLocalization>();

            foreach (IJsonValue awd in jawardListElem.ArrayItems)
            {
                Award a = new Award(awd, awardList.Count, false);

                // Languages are gathered across all awards. A language seen again is merged into
                // the existing entry instead of being added twice.
                IJsonValue availableLanguageListElem = awd[StringTable.Get(-1558464943), (IJsonValue)null];
                // languages
                if (availableLanguageListElem != null && availableLanguageListElem.IsEnumerable) {
                    foreach (IJsonValue availableLanguageElem in availableLanguageListElem.ArrayItems) {
                        MergeAvailableLanguage(languageList, availableLanguageElem, a.ID);
                    }
                }
                // default name and description
                MergeDefaultLanguage(languageList, awd, a.ID);

                awardList.Add(a);
            }

            // Sorted before InitializeFromValues so that Awards indices reflect sort order.
            awardList.Sort();
            this.InitializeFromValues(awardList, languageList);
        }

        void MergeDefaultLanguage(List<AwardLocalization> languageList, IJsonValue jawardElem, string awardID)
        {
            if (string.IsNullOrEmpty(awardID)) {
                // no awards -> no languages
                return;
            }

            // A missing name or description is passed on as null.
            string name = jawardElem[StringTable.Get(-1558464851), (string)null].StringValue;
            string description = jawardElem[StringTable.Get(-1558464847), (string)null].StringValue;

            AwardLocalization l = GetLanguage(languageList, StringTable.Get(-1558466063));
            if (l == null) {
                l = new AwardLocalization(StringTable.Get(-1558466063), string.Empty);
                languageList.Add(l);
            }

            // The last argument is true here and false in MergeAvailableLanguage; it is the only
            // difference between the two merge paths.
            l.SetTexts(awardID, name, description, true);
        }

        static void MergeAvailableLanguage(List<AwardLocalization> languageList, IJsonValue jlang, string awardID)
        {
            AwardLocalization l = new AwardLocalization(jlang, awardID);

            AwardLocalization existing = GetLanguage(languageList, l.GetLanguageId());
            if (existing != null) {
                existing.MergeFrom(l, false);
                return;
            }

            languageList.Add(l);
        }

        /// <summary>
        /// Returns the first localization whose prefix matches, or null; list order therefore
        /// decides between several matches.
        /// </summary>
        static AwardLocalization GetLanguage(IEnumerable<AwardLocalization> languages, string prefix)
        {
            AwardLocalization l = null;
            foreach (AwardLocalization next in languages) {
                if (next.MatchesPrefix(prefix)) {
                    l = next;
                    break;
                }
            }
            return l;
        }

        internal override void SaveTo(IJsonWriter writer)
        {
            // Award lists are read-only on the client; serializing one always throws.
            throw new System.InvalidOperationException(StringTable.Get(-1558466199));
        }
    }
}
