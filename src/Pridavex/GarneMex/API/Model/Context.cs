namespace Pridavex.GarneMex.API.Model {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>Holds a set of values, which can accompany a challenge entity.</summary>
    public sealed class Context : Entity, IEnumerable<KeyValuePair<string, object>>, IContextItem {
        ContextStore _context;
        int _version;

        /// <summary>Initializes a new, empty instance of the Context class.</summary>
        public Context() : base(null, null) { }

        /// <summary>Initializes a new, empty instance of the Context class.</summary>
        /// <param name="version">The initial version number (See <see cref="Version"/>)</param>
        public Context(int version) : base(null, null) {
            Version = version;
        }

        /// <summary>
        /// The data is passed to the base constructor for loading; the version is set afterwards.
        /// </summary>
        internal Context(IJsonValue data, int version) : base(null, data) {
            Version = version;
        }

        /// <summary>Gets the version of the Context object.</summary>
        public int Version {
            get { return _version; }
            private set { _version = value; }
        }

        /// <summary>Converts the Context to a JSON string.</summary>
        /// <returns>The context as a JSON string.</returns>
        internal string SerializeToString() {
            using (DocumentWriter writer = new DocumentWriter(true)) {
                SaveTo(writer);
                return writer.ToString();
            }
        }

        internal override void LoadFrom(IJsonValue jdata) {
            // The store is created on first load and reused, so a later load goes into the same
            // store.
            if (_context == null) {
                _context = new ContextStore();
            }

            _context.InitializeValuesFromJSON(jdata);
        }

        internal override void SaveTo(IJsonWriter writer) {
            // Requires _context to exist; it is created only in LoadFrom.
            _context.SaveToData(writer);
        }

	    /// <summary>Adds the specified key and value to the Context object.</summary>
	    /// <param name="name">The key to add to the Context object.</param>
	    /// <param name="value">The value of the key to add to the Context object.</param>
        public void Add(string name, string value) {
            _context.Add(name, value);
        }

	    /// <summary>Adds the specified key and value to the Context object.</summary>
	    /// <param name="name">The key to add to the Context object.</param>
	    /// <param name="value">The value of the key to add to the Context object.</param>
        public void Add(string name, int value) {
            _context.Add(name, value);
        }

	    /// <summary>Adds the specified key and value to the Context object.</summary>
	    /// <param name="name">The key to add to the Context object.</param>
	    /// <param name="value">The value of the key to add to the Context object.</param>
        public void AddItem(string name, object value) {
            _context.AddItem(name, value);
        }

	    /// <summary>Adds a new dictionary as a value to the Context and returns it.</summary>
	    /// <param name="name">The key under which to add the resulting dictionary</param>
	    /// <returns>The new dictionary object.</returns>
        public IContextItem AddObject(string name) {
            return _context.AddObject(name);
        }

	    /// <summary>Returns a value indicating whether the Context object contains the specified key.</summary>
	    /// <param name="name">The key to find in the Context object.</param>
        public bool Contains(string name) {
            return _context.Contains(name);
        }

	    /// <summary>Returns the value associated with a given key.</summary>
	    /// <remarks>
	    /// It is the caller's responsibility to handle the returned data.
	    /// </remarks>
	    /// <param name="name">The key whose value to get.</param>
	    /// <returns>Either the a string, an integer or a dictionary.</returns>
        public object Get(string name) {
            return _context.Get(name);
        }

	    /// <summary>Removes the value with the specified key from the Context object.</summary>
	    /// <param name="name">The key of the element to remove.</param>
        public void Remove(string name) {
            _context.Remove(name);
        }

	    /// <summary>Removes all keys and values from the Context object.</summary>
        public void Clear() {
            _context.Clear();
        }

        /// <summary>Returns the number of pairs contained in the context.</summary>
        public int Count { get { return _context.Count; } }

	    /// <summary>
	    /// Describes a key and its default value. The default value is returned if the key
	    /// contains a different type.
	    /// </summary>
	    /// <param name="name">The key name.</param>
	    /// <param name="defaultValue">The default value which is returned if the stored key contains a different type.</param>
	    /// <returns>The string value associated to the key.</returns>
        public string this[string name, string defaultValue] {
            // Returns defaultValue when the stored value under the key is not a string.
            get { return _context[name, defaultValue]; }
        }

	    /// <summary>
	    /// Describes a key and its default value. The default value is returned if the key
	    /// contains a different type.
	    /// </summary>
	    /// <param name="name">The key name.</param>
	    /// <param name="defaultValue">The default value which is returned if the stored key contains a different type.</param>
	    /// <returns>The integer value associated to the key.</returns>
        public int this[string name, int defaultValue] {
            // Returns defaultValue when the stored value under the key is not an integer.
            get { return _context[name, defaultValue]; }
        }

	    /// <summary>Returns an enumerator that iterates through a collection.</summary>
	    /// <returns>
	    /// An enumerator that can be used to iterate through the collection.
	    /// </returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
            return _context.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return _context.GetEnumerator();
        }
    }
}
