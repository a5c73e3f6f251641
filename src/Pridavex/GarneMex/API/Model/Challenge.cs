namespace Pridavex.GarneMex.API.Model
{
    using System;

    /// <summary>Describes a challenge.</summary>
    /// <remarks>
    /// A challenge is a contest between two users. The players can compete
    /// by comparing scores, which represent one game session. When users
    /// create a challenge, a stake can be specified as well.
    /// </remarks>
    public sealed class Challenge : EntityWithContext, IMessageTarget
    {
        string _gameID;
        User _contender, _contestant;
        Score _contenderScore, _contestantScore;
        int _mode, _level;
        Money _stake, _prize;
        Game _game;
        string _winnerID;
        ChallengeState _state;
        DateTime _createdAt, _expiresAt, _completedAt, _updatedAt;

        /// <summary>
        /// When localUser matches either participant by ID, that participant and its score
        /// are rebound to the given User object. An empty contender slot is always filled with it.
        /// </summary>
        internal Challenge(IJsonValue jdata, Game game, User localUser)
            : base(jdata)
        {
            if (game == null) {
                throw new ArgumentNullException(StringTable.Get(-1558463415));
            }

            if (localUser != null)
            {
                if (Contender == null || Contender.HasIdenticalID(localUser.ID)) {
                    Contender = localUser;
                    if (ContenderScore != null) {
                        ContenderScore = new Score(ContenderScore, localUser, 0);
                    }
                }

                if (Contestant != null && Contestant.HasIdenticalID(localUser.ID)) {
                    Contestant = localUser;
                    if (ContestantScore != null) {
                        ContestantScore = new Score(ContestantScore, localUser, 0);
                    }
                }
            }

            // The Game is kept only if its ID matches the one loaded from data; otherwise only the
            // ID from GetGameId is available.
            if (game.HasIdenticalID(GetGameId())) {
                Game = game;
            }
            else {
                Game = null;
            }
        }

        internal Challenge(string ID, Game game, int mode, int level, User contender, User contestant, Money stake, Score score, Context context) :
            this(ID, game != null ? game.ID : null, mode, level, contender, contestant, stake, score, context)
        {
            Game = game;
        }

        /// <summary>
        /// gameID, contender and stake are required. A score must belong to the same contender
        /// instance (reference comparison), otherwise ArgumentOutOfRangeException.
        /// </summary>
        internal Challenge(string ID, string gameID, int mode, int level, User contender, User contestant, Money stake, Score score, Context context) :
            base(ID)
        {
            if (gameID == null) {
                throw new ArgumentNullException(StringTable.Get(-1558464819));
            }

            if (contender == null) {
                throw new ArgumentNullException(StringTable.Get(-1558464802));
            }

            if (stake == null) {
                throw new ArgumentNullException(StringTable.Get(-1558464722));
            }

            if (score != null && score.User != contender) {
                throw new ArgumentOutOfRangeException(StringTable.Get(-1558465794));
            }

            State = ChallengeState.Created;
            SetGameId(gameID);
            Stake = stake;
            Contender = contender;
            Contestant = contestant;
            // A new challenge never expires and has no completion date until the server says
            // otherwise.
            CreationDate = DateTime.Now;
            LastUpdateDate = CreationDate;
            ExpirationDate = DateTime.MaxValue;
            CompletionDate = DateTime.MinValue;
            Context = context;

            if (score != null)
            {
                ContenderScore = new Score(score, contender, 0);
                // When a score is given, its level and mode take precedence over the level and
                // mode arguments.
                Level = score.Level;
                Mode = score.Mode;
            }
            else
            {
                Level = level;
                Mode = mode;
            }
        }

        /// <summary>
        /// Shallow copy: users, scores, money, game and context are shared with the source, not
        /// cloned.
        /// </summary>
        internal Challenge(Challenge challenge) : base(challenge.ID)
        {
            Contender = challenge.Contender;
            ContenderScore = challenge.ContenderScore;
            Contestant = challenge.Contestant;
            ContestantScore = challenge.ContestantScore;
            WinnerID = challenge.WinnerID;
            Mode = challenge.Mode;
            Level = challenge.Level;
            Stake = challenge.Stake;
            Prize = challenge.Prize;
            Game = challenge.Game;
            SetGameId(challenge.GetGameId());
            State = challenge.State;
            CreationDate = challenge.CreationDate;
            ExpirationDate = challenge.ExpirationDate;
            LastUpdateDate = challenge.LastUpdateDate;
            CompletionDate = challenge.CompletionDate;
            Context = challenge.Context;
        }

        internal Challenge(Challenge challenge, User contender, Score contenderScore, User contestant, Score contestantScore) :
            this(challenge)
        {
            // A new contender score overrides mode and level. Existing scores are re-created so
            // that they point at the new user objects.
            Mode = (contenderScore != null) ? contenderScore.Mode : challenge.Mode;
            Level = (contenderScore != null) ? contenderScore.Level : challenge.Level;

            if (contender != null) {
                Contender = contender;
                if (contenderScore != null || ContenderScore != null) {
                    ContenderScore = new Score((contenderScore != null) ? contenderScore : ContenderScore, contender, 0);
                }
            }

            if (contestant != null) {
                Contestant = contestant;
                if (contestantScore != null || ContestantScore != null) {
                    ContestantScore = new Score((contestantScore != null) ? contestantScore : ContestantScore, contestant, 0);
                }
            }
        }

        /// <summary>Gets the user who initiated the challenge.</summary>
        /// <value>The user.</value>
        public User Contender
        {
            get { return _contender; }
            private set { _contender = value; }
        }

        /// <summary>Gets the user who is asked to participate to the challenge.</summary>
        /// <value>The user.</value>
        public User Contestant
        {
            get { return _contestant; }
            private set { _contestant = value; }
        }

        /// <summary>Gets the score of the <see cref="Contender"/>.</summary>
        /// <value>The score.</value>
        public Score ContenderScore
        {
            get { return _contenderScore; }
            private set { _contenderScore = value; }
        }

        /// <summary>Gets the score of the <see cref="Contestant"/>.</summary>
        /// <value>The score.</value>
        public Score ContestantScore
        {
            get { return _contestantScore; }
            private set { _contestantScore = value; }
        }

        /// <summary>Gets the game mode used for this challenge.</summary>
        /// <value>The game mode.</value>
        public int Mode
        {
            get { return _mode; }
            private set { _mode = value; }
        }

        /// <summary>Gets the user level.</summary>
        /// <value>The user level.</value>
        public int Level
        {
            get { return _level; }
            private set { _level = value; }
        }

        /// <summary>Gets the stake for this challenge.</summary>
        /// <value>The stake.</value>
        public Money Stake
        {
            get { return _stake; }
            private set { _stake = value; }
        }

        /// <summary>Gets the prize of the challenge.</summary>
        /// <value>The prize.</value>
        public Money Prize
        {
            get { return _prize; }
            private set { _prize = value; }
        }

        /// <summary>Gets the game associated with the challenge.</summary>
        /// <value>The game or <c>null</c>, if the complete game object is not available.</value>
        public Game Game
        {
            get { return _game; }
            private set { _game = value; }
        }

        internal string GetGameId()
        {
            if (this.Game != null) {
                return this.Game.ID;
            }
            return _gameID;
        }

        void SetGameId(string value)
        {
            _gameID = value;
        }

        /// <summary>Gets the state of the challenge.</summary>
        /// <value>The state.</value>
        /// <seealso cref="ChallengeState"/>
        public ChallengeState State
        {
            get { return _state; }
            private set { _state = value; }
        }

        string WinnerID
        {
            get { return _winnerID; }
            set { _winnerID = value; }
        }

        /// <summary>Gets the challenge <see cref="User">winner</see>.</summary>
        /// <value>The winner user or <c>null</c> if no user actually won this challenge.</value>
        public User Winner
        {
            get
            {
                // Assumes Contender is not null; Contestant may be null before anyone accepts.
                if (Contender.HasIdenticalID(WinnerID)) {
                    return Contender;
                }
                if (Contestant != null && Contestant.HasIdenticalID(WinnerID)) {
                    return Contestant;
                }
                return null;
            }
        }

        /// <summary>Returns true if the local user was the winner.</summary>
        /// <remarks>
        /// This property is meaningful only if the local user is part of
        /// the game.
        /// </remarks>
        /// <value>True if the local user won.</value>
        /// <seealso cref="ISession.User"/>
        public bool IsWinner
        {
            get
            {
                User w = Winner;
                return w != null && w.OwnsCurrentSession;
            }
        }

        /// <summary>Gets the challenge <see cref="User">loser</see>.</summary>
        /// <value>The loser user or <c>null</c> if no user actually won this challenge.</value>
        public User Loser
        {
            get
            {
                User w = Winner;
                if (w != null) {
                    // Compares by reference with the user returned by Winner, which is always one
                    // of the two stored objects.
                    return (Contender != w) ? Contender : Contestant;
                }
                return null;
            }
        }

        /// <summary>Returns true if the local user was the looser.</summary>
        /// <remarks>
        /// This property is meaningful only if the local user is part of
        /// the game.
        /// </remarks>
        /// <value>True if the local user lost.</value>
        /// <seealso cref="ISession.User"/>
        public bool IsLoser
        {
            get {
                User loser = Loser;
                return loser != null && loser.OwnsCurrentSession;
            }
        }

        /// <summary>Gets the date when the challenge was created.</summary>
        /// <value>The creation date.</value>
        public DateTime CreationDate
        {
            get { return _createdAt; }
            private set { _createdAt = value; }
        }

        /// <summary>Gets the expiration date for the challenge.</summary>
        /// <value>The expiration date.</value>
        public DateTime ExpirationDate
        {
            get { return _expiresAt; }
            private set { _expiresAt = value; }
        }

        /// <summary>Gets the date when the challenge was last updated.</summary>
        /// <value>The last update date.</value>
        public DateTime LastUpdateDate
        {
            get { return _updatedAt; }
            private set { _updatedAt = value; }
        }

        /// <summary>Gets the date when the challenge was completed.</summary>
        /// <value>The completion date.</value>
        public DateTime CompletionDate
        {
            get { return _completedAt; }
            private set { _completedAt = value; }
        }

        internal bool IsFinished()
        {
            // These five states end a challenge; AdjustBalance pays out the prize only in them.
            return (this.State == ChallengeState.Done ||
                    this.State == ChallengeState.Cancelled ||
                    this.State == ChallengeState.Rejected ||
                    this.State == ChallengeState.Completed ||
                    this.State == ChallengeState.Invalid);
        }

        /// <summary>Determines whether this challenge can be played by the specified user or not.</summary>
        /// <param name="user">The user to check.</param>
        /// <returns>True if the challenge may be played by the specified user.</returns>
        public bool IsPlayableFor(User user)
        {
            // A challenge not yet saved (no ID) is always open. The contender check is a reference
            // comparison, so a different User object with the same ID is not excluded.
            return (!HasId() || State == ChallengeState.Opened || State == ChallengeState.Created) &&
                    Contender != user;
        }

        static string ChallengeStateToString(ChallengeState state)
        {
            switch (state)
            {
                case ChallengeState.Assigned:  return StringTable.Get(-1558464718);
                case ChallengeState.Opened:    return StringTable.Get(-1558464763);
                case ChallengeState.Done:      return StringTable.Get(-1558464760);
                case ChallengeState.Completed: return StringTable.Get(-1558464737);
                case ChallengeState.Created:   return StringTable.Get(-1558464658);
                case ChallengeState.Invited:   return StringTable.Get(-1558464656);
                case ChallengeState.Accepted:  return StringTable.Get(-1558464702);
                case ChallengeState.Invalid:   return StringTable.Get(-1558464683);
                case ChallengeState.Cancelled: return StringTable.Get(-1558464601);
                case ChallengeState.Rejected:  return StringTable.Get(-1558464585);
                // Every ChallengeState value must have a case here and in StringToChallengeState,
                // or saving or loading throws.
                default: throw new ArgumentOutOfRangeException(StringTable.Get(-1558464634));
            }
        }

        static ChallengeState StringToChallengeState(string state)
        {
            // Case-insensitive match; an unknown or null state throws ArgumentOutOfRangeException.
            if (string.Compare(state, StringTable.Get(-1558464718), StringComparison.InvariantCultureIgnoreCase) == 0) {
                return ChallengeState.Assigned;
            }
            if (string.Compare(state, StringTable.Get(-1558464763), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Opened;
            }
            if (string.Compare(state, StringTable.Get(-1558464760), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Done;
            }
            if (string.Compare(state, StringTable.Get(-1558464737), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Completed;
            }
            if (string.Compare(state, StringTable.Get(-1558464658), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Created;
            }
            if (string.Compare(state, StringTable.Get(-1558464656), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Invited;
            }
            if (string.Compare(state, StringTable.Get(-1558464702), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Accepted;
            }
            if (string.Compare(state, StringTable.Get(-1558464683), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Invalid;
            }
            if (string.Compare(state, StringTable.Get(-1558464601), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Cancelled;
            }
            if (string.Compare(state, StringTable.Get(-1558464585), StringComparison.InvariantCultureIgnoreCase) == 0) { 
                return ChallengeState.Rejected;
            }
            throw new ArgumentOutOfRangeException(StringTable.Get(-1558464630));
        }

        internal override void SaveTo(IJsonWriter writer)
        {
            WriteDetails(writer, this.Contender, null, this.Contestant, null);
        }

        internal void WriteDetails(IJsonWriter writer, User contenderUser, Device contenderDevice, User contestantUser, Device contestantDevice)
        {
            using (writer.BeginObject()) {
                writer.WriteProperty(StringTable.Get(-1558464634), ChallengeStateToString(State));
                // Constants.InvalidMode marks an unset mode (it is also the load default) and is left out
                // of the message.
                if (Mode != Constants.InvalidMode) {
                    writer.WriteProperty(StringTable.Get(-1558464537), Mode);
                }
                writer.WriteProperty(StringTable.Get(-1558464534), Level);
                writer.WriteProperty(StringTable.Get(-1558463396), GetGameId());
                // contenderUser must not be null; the contestant is optional.
                writer.WriteProperty(StringTable.Get(-1558464514), contenderUser.ID);

                if (Stake != null) {
                    writer.WritePropertyName(StringTable.Get(-1558464722));
                    Stake.WriteTo(writer);
                }

                if (ContenderScore != null) {
                    // A score already on the server is sent by ID only; a new score is written
                    // inline with its user and device.
                    if (ContenderScore.HasId()) {
                        writer.WriteProperty(StringTable.Get(-1558464563), ContenderScore.ID);
                    } else {
                        writer.WritePropertyName(StringTable.Get(-1558465502));
                        ContenderScore.WriteDetails(writer, contenderUser, contenderDevice);
                    }
                }

                if (contestantUser != null) {
                    writer.WriteProperty(StringTable.Get(-1558465476), contestantUser.ID);
                }

                if (ContestantScore != null) {
                    if (ContestantScore.HasId()) {
                        writer.WriteProperty(StringTable.Get(-1558465528), ContestantScore.ID);
                    }
                    else {
                        writer.WritePropertyName(StringTable.Get(-1558465426));
                        ContestantScore.WriteDetails(writer, contestantUser, contestantDevice);
                    }
                }

                // An empty context is not written at all.
                if (this.Context != null && this.Context.Count > 0) {
                    writer.WritePropertyName(StringTable.Get(-1558465415));
                    this.Context.SaveTo(writer);
                }
            }
        }

        /// <summary>
        /// The stored form is the one LoadFrom reads back (WriteDetails names the users and stored
        /// scores by id only, as a request sends them): the id, the users and scores in full, the
        /// winner and the prize.
        /// </summary>
        internal override void SaveAll(IJsonWriter writer)
        {
            using (writer.BeginObject()) {
                if (HasId()) {
                    writer.WriteProperty("id", ID);
                }
                writer.WriteProperty(StringTable.Get(-1558464634), ChallengeStateToString(State));
                if (Mode != Constants.InvalidMode) {
                    writer.WriteProperty(StringTable.Get(-1558464537), Mode);
                }
                writer.WriteProperty(StringTable.Get(-1558464534), Level);
                writer.WriteProperty(StringTable.Get(-1558463396), GetGameId());
                writer.WritePropertyName(StringTable.Get(-1558464722));
                Stake.WriteTo(writer);
                writer.WritePropertyName(StringTable.Get(-1558464802));
                Contender.SaveAll(writer);
                if (ContenderScore != null) {
                    writer.WritePropertyName(StringTable.Get(-1558465502));
                    ContenderScore.SaveTo(writer);
                }
                if (Contestant != null) {
                    writer.WritePropertyName(StringTable.Get(-1558465461));
                    Contestant.SaveAll(writer);
                }
                if (ContestantScore != null) {
                    writer.WritePropertyName(StringTable.Get(-1558465426));
                    ContestantScore.SaveTo(writer);
                }
                if (WinnerID != null) {
                    using (writer.BeginObject(StringTable.Get(-1558465448))) {
                        writer.WriteProperty(StringTable.Get(-1558472257), WinnerID);
                    }
                }
                if (Prize != null) {
                    writer.WritePropertyName(StringTable.Get(-1558465363));
                    Prize.WriteTo(writer);
                }
            }
        }

        internal override void LoadFrom(IJsonValue jdata)
        {
            // Contender and stake are required keys here; the other participants, scores, winner,
            // context and prize are read only if present.
            Contender = new User(jdata[StringTable.Get(-1558464802)], false);
            if (jdata.Contains(StringTable.Get(-1558465502))) {
                ContenderScore = new Score(jdata[StringTable.Get(-1558465502)], Contender, 0);
            }

            if (jdata.Contains(StringTable.Get(-1558465461))) {
                Contestant = new User(jdata[StringTable.Get(-1558465461)], false);
            }
            if (jdata.Contains(StringTable.Get(-1558465426))) {
                // Uses whatever Contestant was just read, which is null if the contestant key was
                // absent.
                ContestantScore = new Score(jdata[StringTable.Get(-1558465426)], Contestant, 0);
            }
            if (jdata.Contains(StringTable.Get(-1558465448))) {
                WinnerID = jdata[StringTable.Get(-1558465448)][StringTable.Get(-1558472257), (string)null].StringValue;
            }
            if (jdata.Contains(StringTable.Get(-1558465415))) {
                this.Context = new Context(jdata[StringTable.Get(-1558465415)], 1);
            }

            Stake = new Money(jdata[StringTable.Get(-1558464722)]);
            if (jdata.Contains(StringTable.Get(-1558465363))) {
                Prize = new Money(jdata[StringTable.Get(-1558465363)]);
            }

            SetGameId(jdata[StringTable.Get(-1558463396)].StringValue);
            // Missing mode becomes Constants.InvalidMode and missing level 0. Missing dates default to now
            // (creation, update) or DateTime.MaxValue (expiry, completion).
            Mode = jdata[StringTable.Get(-1558464537), Constants.InvalidMode].Int32Value;
            Level = jdata[StringTable.Get(-1558464534), 0].Int32Value;
            State = StringToChallengeState(jdata[StringTable.Get(-1558464634)].StringValue);
            CreationDate = jdata[StringTable.Get(-1558465359), DateTime.Now].DateTimeValue;
            ExpirationDate = jdata[StringTable.Get(-1558465394), DateTime.MaxValue].DateTimeValue;
            LastUpdateDate = jdata[StringTable.Get(-1558465965), DateTime.Now].DateTimeValue;
            CompletionDate = jdata[StringTable.Get(-1558465380), DateTime.MaxValue].DateTimeValue;
        }

        /// <summary>
        /// The given user joins as contestant. The state becomes Assigned if play has started, else
        /// Accepted.
        /// </summary>
        internal Challenge CreateAnswer(User contestant, bool started)
        {
            Challenge newChallenge = new Challenge(this);
            newChallenge.Contestant = contestant;
            newChallenge.State = started ? ChallengeState.Assigned : ChallengeState.Accepted;
            return newChallenge;
        }

        internal Challenge CreateResponse(User user, Score score)
        {
            // The responding user takes the contender slot when that slot is theirs. A score then
            // opens the challenge; otherwise the contestant slot is filled, and a score completes
            // it. Throws ArgumentException if the user fits neither slot.
            if (user.HasIdenticalID(Contender.ID) || (Contender.OwnsCurrentSession && user.OwnsCurrentSession)) {
                Challenge newChallenge = new Challenge(this);
                newChallenge.Contender = user;
                if (score != null) {
                    newChallenge.ContenderScore = new Score(score, user, 0);
                    newChallenge.State = ChallengeState.Opened;
                }
                return newChallenge;
            }

            if (Contestant == null || user.HasIdenticalID(Contestant.ID) || (Contestant.OwnsCurrentSession && user.OwnsCurrentSession)) {
                Challenge newChallenge = new Challenge(this);
                newChallenge.Contestant = user;
                if (score != null) {
                    newChallenge.ContestantScore = new Score(score, user, 0);
                    newChallenge.State = ChallengeState.Completed;
                }
                return newChallenge;
            }

            throw new ArgumentException(StringTable.Get(-1558465301));
        }

        bool IncludesUser(User user)
        {
            if (user == null) {
                return false;
            }

            if (Contender != null && Contender.HasIdenticalID(user.ID)) {
                return true;
            }
            else if (Contestant != null && Contestant.HasIdenticalID(user.ID)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// While pending, a participant's balance drops by the stake once the contender has scored.
        /// After a finished challenge, the winner's balance rises by the prize. Example: balance
        /// 100, stake 10 gives 90 while pending; a prize of 18 later gives 118.
        /// </summary>
        internal Money AdjustBalance(User user, Money balance)
        {
            if (State == ChallengeState.Created ||
                State == ChallengeState.Opened ||
                State == ChallengeState.Accepted)
            {
                if (IncludesUser(user) && ContenderScore != null) {
                    return balance - Stake;
                }
            }
            else {
                if (IsFinished() && user != null) {
                    if (Winner != null && Winner.HasIdenticalID(user.ID)) {
                        return balance + Prize;
                    }
                }
            }
            return balance;
        }

        string IMessageTarget.ID
        {
            get { return this.ID; }
        }

        string IMessageTarget.Name
        {
            get { return StringTable.Get(-1558465903); }
        }
    }

    /// <summary>Encapsulates simple statistics for a user.</summary>
    /// <remarks>
    /// This class stores some information about challenges carried out
    /// by one user.
    /// </remarks>
    public sealed class ChallengeStatistics
    {
        /// <summary>
        /// Shared placeholder whose HasValues stays false and whose counts are all zero.
        /// </summary>
        internal static readonly ChallengeStatistics Empty = new ChallengeStatistics();

        bool _hasValues = false;
        uint _challengesCount;
        uint _contenderCount, _contestantCount;
        uint _challengesWon, _challengesLost;

        internal ChallengeStatistics(IJsonValue jdata)
        {
            SetValuesFromJSON(jdata);
        }

        private ChallengeStatistics()
        { }

        /// <summary>Determines whether the object contains meaningful values or not.</summary>
        /// <value><c>true</c> if this object contains values.</value>
        public bool HasValues
        {
            get { return _hasValues; }
            private set { _hasValues = value; }
        }

        /// <summary>Gets the total number of completed challenges carried out.</summary>
        /// <value>The total number of challenges the user completed.</value>
        public uint Count
        {
            get { return _challengesCount; }
            private set { _challengesCount = value; }
        }

        /// <summary>Gets the number of completed challenges carried out in the role as <see cref="Challenge.Contender">contender</see>.</summary>
        /// <value>The total number of completed challenges the user completed as the contender.</value>
        public uint ContenderCount
        {
            get { return _contenderCount; }
            private set { _contenderCount = value; }
        }

        /// <summary>Gets the number of completed challenges carried out in the role as <see cref="Challenge.Contestant">contestant</see>.</summary>
        /// <value>The total number of completed challenges the user completed as the contestant.</value>
        public uint ContestantCount
        {
            get { return _contestantCount; }
            private set { _contestantCount = value; }
        }

        /// <summary>Gets the number of challenges won.</summary>
        /// <value>The total number of challenges won.</value>
        public uint Won
        {
            get { return _challengesWon; }
            private set { _challengesWon = value; }
        }

        /// <summary>Gets the number of challenges lost.</summary>
        /// <value>The total number of challenges lost.</value>
        public uint Lost
        {
            get { return _challengesLost; }
            private set { _challengesLost = value; }
        }

        void SetValuesFromJSON(IJsonValue jdata)
        {
            if (jdata == null) {
                throw new ArgumentNullException(StringTable.Get(-1558465332));
            }

            // Each missing counter reads as 0. HasValues becomes true even when every key was
            // absent.
            Count = jdata[StringTable.Get(-1558465315), (uint)0].UInt32Value;
            ContenderCount = jdata[StringTable.Get(-1558465228), (uint)0].UInt32Value;
            ContestantCount = jdata[StringTable.Get(-1558465259), (uint)0].UInt32Value;
            Won = jdata[StringTable.Get(-1558465165), (uint)0].UInt32Value;
            Lost = jdata[StringTable.Get(-1558465204), (uint)0].UInt32Value;
            HasValues = true;
        }

        internal void Serialize(IJsonWriter writer)
        {
            if (writer == null) {
                throw new ArgumentNullException(StringTable.Get(-1558473950));
            }

            // Counts are written widened to long so no uint value can wrap.
            writer.WriteProperty(StringTable.Get(-1558465315), (long)Count);
            writer.WriteProperty(StringTable.Get(-1558465228), (long)ContenderCount);
            writer.WriteProperty(StringTable.Get(-1558465259), (long)ContestantCount);
            writer.WriteProperty(StringTable.Get(-1558465165), (long)Won);
            writer.WriteProperty(StringTable.Get(-1558465204), (long)Lost);
        }

        internal static bool HasStatisticsData(IJsonValue jdata)
        {
            // Any one of these three keys is enough to treat the data as statistics.
            return jdata != null && (jdata.Contains(StringTable.Get(-1558465204)) ||
                                     jdata.Contains(StringTable.Get(-1558465165)) ||
                                     jdata.Contains(StringTable.Get(-1558465315)));
        }
    }
}
