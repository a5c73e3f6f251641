using System;
using System.Collections.Generic;
using System.Linq;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Class that represents a message sent to a user or a social network user.
    /// </summary>
    public sealed class Message
    {
        #region Initializers

        /// <summary>
        /// A message made this way has no target or text, and every receiver list starts empty.
        /// </summary>
        internal Message(bool isMutable) 
        {
            _isMutable = isMutable;
            _receivers = new Dictionary<IMessageReceiver, IList<User>>();
        }

        /// <summary>
        /// The receiver map and the user lists inside it are copied, so adding through the source
        /// later does not change the copy.
        /// </summary>
        internal Message(bool isMutable, IMessageTarget target, string text, Dictionary<IMessageReceiver, IList<User>> receivers)
        {
            _target = target;
            _text = text;
            _receivers = new Dictionary<IMessageReceiver, IList<User>>();
            if (receivers != null)
            {
                foreach (var pair in receivers)
                {
                    _receivers.Add(pair.Key, pair.Value != null ? new List<User>(pair.Value) : null);
                }
            }
            _isMutable = isMutable;
        }
        #endregion

        #region Properties

        readonly bool _isMutable;
        IMessageTarget _target;
        string _text;
        readonly Dictionary<IMessageReceiver, IList<User>> _receivers;

        /// <summary>
        /// Gets/sets a <see cref="IMessageTarget"/> containing the user or the social network user that is sending the message.
        /// In the latter case, the message is posted on the social network.
        /// </summary>
        public IMessageTarget Target
        {
            get { return _target; }
            set { UpdateMessageTarget(value); }
        }

        /// <summary>
        /// Gets/sets the actual text of the message.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { UpdateMessageText(value); }
        }
        /// <summary>
        /// Gets the set of receivers s.t. <see cref="IMessageReceiver"/>, that were added to this <see cref="Message"/>.
        /// </summary>
        public IEnumerable<IMessageReceiver> Receivers
        {
            get { return _receivers.Keys; }
        }

        /// <summary>
        /// Gets the number of receivers s.t. <see cref="IMessageReceiver"/>, that were added to this message.
        /// </summary>
        public int ReceiverCount
        {
            get { return _receivers.Count; }
        }

        /// <summary>
        /// Gets a boolean value indicating whether this message is ready to be posted on the network or not.  
        /// This value is true, if all the social networks in this message are connected. Anyways, on
        /// the server it is checked that the user sending the message is actually the owner of his 
        /// social network accounts and not a fancy guy that stole some credentials from somewhere.
        /// Note that "isPostAllowed" on a message with only email receivers is always true, since
        /// no network communication is there to block the message via user interaction. 
        /// </summary>
        public bool IsPostAllowed
        {
            // A message with no receivers at all is also allowed, because the loop never runs.
            get
            {
                foreach (var receiver in _receivers.Keys)
                {
                    if (!receiver.IsConnected)
                    {
                        return false; // at least one of the networks is NOT connected, true is NOT allowed
                    }
                }
                return true; // all networks are authenticated, true is allowed
            }
        }

        /// <summary>
        /// The mutability check comes before the type check, so a copy always throws
        /// InvalidOperationException, even when the value has the wrong type.
        /// </summary>
        void UpdateMessageTarget(IMessageTarget value)
        {
            ThrowIfNotMutable();
            CheckMessageTargetType(value);
            _target = value;
        }

        void UpdateMessageText(string value)
        {
            ThrowIfNotMutable();
            _text = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a given <see cref="User"/> as receiver to the 
        /// 'to' list of the user.
        /// </summary>
        /// <param name="receiver">The receiver of the message, it can only be a <see cref="User"/> or a <see cref="SocialNetworkUser"/>.</param>
        /// <param name="user">The user that should receive this message or null.</param>
        /// <exception cref="InvalidOperationException">when message is just a copy
        /// and not mutable! On message copies you can't change the list of receivers!</exception>
        /// <exception cref="ArgumentOutOfRangeException">when message target is not a <see cref="User"/> or <see cref="SocialNetworkUser"/>.</exception>
        public void Add(IMessageReceiver receiver, User user)
        {
            // Passing a null user is allowed. It still creates an empty entry for this receiver in
            // the map.
            this.ThrowIfNotMutable();
            CheckMessageReceiverType(receiver);

            var list = GetMutableReceiverListFromReceiversMap(receiver);
            if (user != null && !IsCoreUserRefInList(list, user))
            {
                list.Add(user);
            }
        }
        /// <summary>
        /// Adds a number of given users as receivers to the 
        /// 'to' list of the message.
        /// </summary>
        /// <param name="receiver">The receiver of the message, can only be a <see cref="User"/> or a <see cref="SocialNetworkUser"/>.</param>
        /// <param name="users">The users that should receive this message.</param>
        /// <exception cref="InvalidOperationException">when message is just a copy
        /// and not mutable! On copies you can't change the receiver list!</exception>	
        /// <exception cref="ArgumentOutOfRangeException">when message target is not a <see cref="User"/> or <see cref="SocialNetworkUser"/>.</exception>        
        /// <exception cref="ArgumentException">if all the passed in users are 
        /// <c>null</c> or invalid, the message have no receiver and the target is not a social network
        /// (we need at least one of these for a valid message)</exception>
        public void Add(IMessageReceiver receiver, params User[] users)
        {
            this.ThrowIfNotMutable();
            CheckMessageReceiverType(receiver);

            if (users == null)
            {
                throw new ArgumentNullException("users");
            }
            // Only non-null users that have an id or an e-mail are counted. Users without either
            // are skipped later as well.
            int neededReceiverNum = GetUserArrayCount(users);
            // A message to Anyone is recognised by comparing ids with the session's Anyone
            // receiver. It must not list any users.
            bool isPublicMessage = (receiver != null && receiver.ID == Sessions.GetInstance().ID);
            // An empty user list is only allowed for social networks and for Anyone, because any
            // other receiver would have nobody to deliver to.
            if (neededReceiverNum == 0 && !(receiver is ISocialNetwork) && !isPublicMessage)
            {
                // if the target is not social network way, we need at least one user, if
                // we got not a single one, something is wrong, because message would have
                // no receiver
                throw new ArgumentException("no valid 'to' called for message!");
            }

            // only public message have 'null'(<User.Anyone>) as valid receiver 
            if (neededReceiverNum != 0 && isPublicMessage)
            {
                throw new ArgumentOutOfRangeException("receiver", "for public message 'User.Anyone' must be the only receiver");
            }

            // copy refs to this map
            var receiverList = GetMutableReceiverListFromReceiversMap(receiver);
            if (users != null)
            {
                foreach (var user in users)
                {
                    if (user != null && (user.HasId() || user.HasEmail()))
                    {
                        if (!Message.IsCoreUserRefInList(receiverList, user))
                        {
                            receiverList.Add(user);
                        }
                    }
                }
            }
        }

#pragma warning disable 1591
        /// <summary>
        /// Add an email as a receiver.
        /// </summary>
        /// <param name="receiverEmail">The receiver of the message, can only be a valid and verified email</param>
        public void Add(String receiverEmail)
        {
            this.ThrowIfNotMutable();
            
            if (string.IsNullOrEmpty(receiverEmail))
            {
                throw new ArgumentNullException("receiverEmail");
            }

            // All e-mail addresses go under one shared GlobalMessageReceiver entry, each as a User
            // with no id. Duplicates are not checked here.
            var receiverList = GetMutableReceiverListFromReceiversMap(GlobalMessageReceiver.GetInstance());
            receiverList.Add(new User(null, receiverEmail));
        }
        
        /// <summary>
        /// Add a list of emails as receivers.
        /// </summary>
        /// <param name="receiverEmails">The receivers of the message, can only be valid and verified emails</param>
        public void Add(params String[] receiverEmails)
        {
            this.ThrowIfNotMutable();
            
            if (receiverEmails == null)
            {
                throw new ArgumentNullException("receiverEmails");
            }

            // Null and empty strings are not counted. If all entries are blank the call throws
            // before the map is touched.
            int neededReceiverNum = GetArrayItemCount(receiverEmails);
            if (neededReceiverNum == 0)
            {
                throw new ArgumentException("no valid 'to' email for message!");
            }

            var receiverList = GetMutableReceiverListFromReceiversMap(GlobalMessageReceiver.GetInstance());
            foreach (var email in receiverEmails)
            {
                if (!String.IsNullOrEmpty(email))
                {
                    receiverList.Add(new User(null, email));
                }
            }
        }
#pragma warning restore 1591

        /// <summary>
        /// Removes all receivers and targets, so a new message can be 
        /// constructed from one original one without the need to lose
        /// the original message (object) or similar. Use this to prepare to build a new
        /// message without loosing all the rest, as long as you want to use the same
        /// text, for example. Has no effect on message copies!
        /// </summary>
        public void RemoveAll()
        {
            // This clears only the receivers. Target and text stay, so the message can be sent
            // again to new receivers.
            this.ThrowIfNotMutable();
            _receivers.Clear();
        }

        /// <summary>
        /// @brief removes all receivers and targets, so a new message can be 
        /// constructed from one original one without the need to lose
        /// the original message (object) or similar. Use this to prepare to build a new
        /// message without loosing all the rest, as long as you want to use the same
        /// text, for example. Has no effect on message copies!
        /// @Deprecated use removeAll instead!
        /// </summary>
        public void Clear()
        {
            RemoveAll();
        }
        #endregion

        #region Functions

        // This method return the number of elements that are not 'null'
        static int GetUserArrayCount(User[] list)
        {
            if (list == null || list.Length == 0)
            {
                return 0;
            }

            int count = 0;
            foreach (var item in list)
            {
                if (item != null && (item.HasId() || item.HasEmail()))
                {
                    ++count;
                }
            }
            return count;
        }

        static int GetArrayItemCount(String[] list)
        {
            if (list == null || list.Length == 0)
            {
                return 0;
            }

            int count = 0;
            foreach (var item in list)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    ++count;
                }
            }
            return count;
        }

        // util to not add recipient twice or more
        static bool IsCoreUserRefInList(IList<User> list, User toChk)
        {
            // Users without an id cannot be compared, so they are always treated as new. The same
            // e-mail user can be added twice.
            if (!toChk.HasId())
            {
                // at this place we can't check local user objects (as we don't have the
                // native network pendant), so don't try it but allow to add (as a type)
                return false;
            }
            // This uses User equality through List.Contains, not reference identity unless User
            // keeps the default.
            return list.Contains(toChk);
        }
        #endregion

        #region Utility

        void ThrowIfNotMutable()
        {
            if (!_isMutable)
            {
                throw new InvalidOperationException("Invalid operation, because the message is just a copy and immutable!");
            }
        }

        /// <summary>
        /// Only Entity instances are accepted, and null is also rejected because the is-check
        /// fails.
        /// </summary>
        static void CheckMessageTargetType(IMessageTarget type)
        {
            if (!(type is Entity))
            {
                // other sub classes are not supported!, because if user changes it before sending
                // message the server could get/post the message to the wrong network!
                throw new ArgumentOutOfRangeException("type", "invalid message target, only classes that are instances of entity are supported!");
            }
        }

        static void CheckMessageReceiverType(IMessageReceiver type)
        {
            if (!(type is Entity))
            {
                // any other sub classes are not supported!, because if user changes it before sending
                // message the server could get/post the message to the wrong network!
                throw new ArgumentOutOfRangeException("type", "invalid receiver, only classes that are instances of entity are supported!");
            }
        }

        /// <summary>
        /// This finds or creates the list for a receiver, so the first Add for a receiver always
        /// leaves a map entry, even with no users.
        /// </summary>
        IList<User> GetMutableReceiverListFromReceiversMap(IMessageReceiver receiver)
        {
            IList<User> receiverList;
            if (_receivers.TryGetValue(receiver, out receiverList))
            {
                return receiverList;
            }
            receiverList = new List<User>();
            _receivers.Add(receiver, receiverList);
            return receiverList;
        }
        #endregion

        #region Internal
        
        /// <summary>
        /// This looks through the receiver keys, not the target.
        /// </summary>
        bool HasReceiverWithID(string toSearch)
        {
            if (_receivers != null)
            {
                foreach (var pair in _receivers)
                {
                    if (pair.Key.ID == toSearch)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The copy is immutable, so any setter or Add on it throws InvalidOperationException.
        /// </summary>
        internal Message Copy()
        {
            // here 'isMutable' must always be false, because this method is only used
            // internally for internal purposes when message send (post) is done
            return new Message(false, _target, _text, _receivers);
        }

        #endregion

        #region Serialization

        void SaveTargetTypeAndID(IJsonWriter writer)
        {
            using (writer.BeginObject())
            {
                // The target id is written only when it is present and differs from the name
                // without regard to case. Otherwise only the type is written.
                if (!string.IsNullOrEmpty(Target.ID) && String.Compare(Target.ID, Target.Name, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    writer.WriteProperty(PersistentRequestObject.Keys.TargetID, Target.ID);
                }
                writer.WriteProperty(PersistentRequestObject.Keys.TargetType, Target.Name);
            }
        }

        void SaveReceivers(IJsonWriter writer)
        {
            using (writer.BeginArray())
            {
                foreach (var pair in _receivers)
                {
                    using (writer.BeginObject())
                    {
                        writer.WriteProperty(PersistentRequestObject.Keys.ToType, pair.Key.ID);
                        if (pair.Value != null && pair.Value.Count > 0)
                        {
                            using (writer.BeginArray(PersistentRequestObject.Keys.ToList))
                            {
                                foreach (var user in pair.Value)
                                {
                                    user.WriteReference(writer);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void WriteMessage(IJsonWriter writer)
        {
            using (writer.BeginObject())
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    writer.WriteProperty(PersistentRequestObject.Keys.MessageText, Text);
                }
                // The target key is written first, and the target object written next becomes
                // its value.
                writer.WritePropertyName(PersistentRequestObject.Keys.MessageTarget);
                SaveTargetTypeAndID(writer);
                // This extra field is written only when the target is a User and Anyone is among
                // the receivers.
                if ((Target is User) && HasReceiverWithID(Sessions.GetInstance().ID))
                {
                    writer.WriteProperty(StringTable.Get(-1558466740), "Pridavex::GarneMex::Anyone");
                }
                writer.WritePropertyName(StringTable.Get(-1558466634));
                SaveReceivers(writer);
            }
        }
        #endregion
    }
}
