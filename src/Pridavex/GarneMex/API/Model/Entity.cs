using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// This class represents the base clas for all entities of the system, i.e.
    /// such objects which can somehow be related to a server object.
    /// </summary>
    public abstract class Entity : IEquatable<Entity>, IComparable<Entity>, IJsonSerializable
    {
        /// <summary>
        /// Set once in the constructor through the private ID setter, so the id is fixed for the
        /// entity's lifetime.
        /// </summary>
        private string id;

        /// <summary>
        /// Reads the entity's properties from a key path, must be implemented in derived classes.
        /// </summary>
        /// <param name="entityKeyPath">The representation of the entity which contains its properties.</param>
        internal abstract void LoadFrom(IJsonValue entityKeyPath);

        /// <summary>
        /// Writes the entity's properties into a writer, must be implemented in derived classes.
        /// </summary>
        /// <param name="entityStore">The writer which gets the entity's properties.</param>
        internal abstract void SaveTo(IJsonWriter entityStore);

        /// <summary>
        /// Initializes a new instance of the <see cref="Entity"/> class.
        /// </summary>
        /// <param name="id">The identifier for the newly created entity.</param>
        protected Entity(string id)
        {
            this.ID = id;
        }

        /// <summary>
        /// LoadFrom is virtual and runs here, before the derived constructor body, so derived
        /// fields that the constructor body sets are not yet assigned while loading.
        /// </summary>
        internal Entity(string id, IJsonValue entityKeyPath) : this(id)
        {
            this.LoadFrom(entityKeyPath);
        }

        /// <summary>
        /// The record must not be null; the indexer is called on it before any check, and a missing
        /// "id" gives a null id.
        /// </summary>
        internal Entity(IJsonValue entityKeyPath)
            : this(entityKeyPath["id", (string)null].StringValue, entityKeyPath)
        {
        }

        /// <summary>
        /// Gets the unique identifier of the entity.
        /// </summary>
        /// <value>
        /// The unique identifier of the entity.
        /// </value>
        public string ID { get; private set; }

        internal bool HasId()
        {
            return IsNonEmpty(ID);
        }

        /// <summary>
        /// Returns a value indicating whether the given identifier is the same as the one
        /// of this object.
        /// </summary>
        /// <param name="id">The identifier to check against for sameness.</param>
        /// <returns>
        /// <c>true</c> if the given identifier is the same as the one of this object, otherwise <c>false</c>.
        /// </returns>
        public bool HasIdenticalID(string id)
        {
            // Entity ids are compared case-insensitively, while Device unique ids are compared
            // ordinally.
            return HasIdentical(this.ID, id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a value indicating whether two strings are the same or not.
        /// </summary>
        /// <param name="first">The first string to compare with.</param>
        /// <param name="second">The second string to compare with.</param>
        /// <param name="options">The kind of comparison to use.</param>
        /// <returns>
        /// <c>true</c> if both strings are equal, otherwise <c>false</c>.
        /// </returns>
        protected static bool HasIdentical(string first, string second, StringComparison options)
        {
            // A null on either side counts as not identical, even when both are null.
            if (first == null || second == null)
            {
                return false;
            }

            return string.Compare(first, second, options) == 0;
        }

        internal static bool IsNonEmpty(string id)
        {
            return !string.IsNullOrEmpty(id);
        }

        /// <summary>
        /// Derived types must override this to be serializable through IJsonSerializable; the base
        /// always throws.
        /// </summary>
        internal virtual void SaveAll(IJsonWriter entityStore)
        {
            throw new InvalidOperationException(StringTable.Get(-1558462714));
        }

        void IJsonSerializable.Serialize(IJsonWriter entityStore)
        {
            this.SaveAll(entityStore);
        }

        /// <summary>
        /// Checks the unique identifier of this object for equality with another <see cref="Entity"/> object.
        /// </summary>
        /// <param name="other">
        /// The other <see cref="Entity"/> object to compare this object with.
        /// </param>
        /// <returns>
        /// <c>true</c> if this object is equal to that object, otherwise <c>false</c>.
        /// </returns>
        public bool Equals(Entity other)
        {
            if (other == null)
            {
                return false;
            }

            // Two distinct entities with null ids are never equal, since HasIdentical treats null
            // as unequal.
            return ReferenceEquals(this, other) || this.HasIdenticalID(other.ID);
        }

        /// <summary>
        /// Checks the unique identifier of this object for equality with another <see cref="Entity"/> object.
        /// </summary>
        /// <param name="obj">
        /// The other <see cref="Entity"/> object to compare this object with.
        /// </param>
        /// <returns>
        /// <c>true</c> if this object is equal to that object, otherwise <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            Entity other = obj as Entity;

            return other != null && Equals(other);
        }

        /// <summary>
        /// Returns the hash code for the unique identifier of the entity.
        /// </summary>
        /// <returns>
        /// The hash code of the current object based on its unique identifier.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash ignores case as equality does, so ids that differ only in case hash alike.
            return ID != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(ID) : base.GetHashCode();
        }

        /// <summary>
        /// Checks the unique identifier of this object for equality with another <see cref="Entity"/> object.
        /// </summary>
        /// <param name="other">
        /// The other <see cref="Entity"/> object to compare this object with.
        /// </param>
        /// <returns>
        /// <c>0</c> if both objects are the same, otherwise string comare value.
        /// </returns>
        public virtual int CompareTo(Entity other)
        {
            // Null entities and null ids sort before entities with ids; two null ids compare equal.
            if (other == null)
            {
                return 1;
            }

            if (other.ID == null)
            {
                return ID == null ? 0 : 1;
            }

            if (ID == null)
            {
                return -1;
            }

            // Uses a culture-sensitive, case-sensitive comparison, unlike the case-insensitive
            // equality check.
            return string.Compare(ID, other.ID);
        }
    }
}
