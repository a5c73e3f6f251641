namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// This base class is used to represent entities which are transfered together with
    /// a context (i.e. localization).
    /// </summary>
    public abstract class EntityWithContext : Entity
    {
        private Context context;

        internal EntityWithContext(string id) : base(id)
        {
        }

        internal EntityWithContext(IJsonValue entityKeyPath)
            : base(entityKeyPath)
        {
        }

        internal EntityWithContext(string id, IJsonValue entityKeyPath)
            : base(id, entityKeyPath)
        {
        }

        /// <summary>
        /// Gets and sets the context of the entity. If no context was set, a context
        /// with a ModeMask of value 1 is created.
        /// </summary>
        /// <value>
        /// The context of the entity.
        /// </value>
        public Context Context
        {
            get
            {
                // Created on first read so the getter never returns null, even after the setter
                // stored null.
                if (this.context == null)
                {
                    this.context = new Context(1);
                }

                return context;
            }
            protected set
            {
                context = value;
            }
        }
    }
}
