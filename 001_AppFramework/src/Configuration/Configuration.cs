namespace AppFramework.Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of the configuration properties.
    /// </summary>
    public sealed class Configuration : IConfiguration
    {
        /// <summary>
        /// All access to the dictionary is serialised by locking on the dictionary itself; callers
        /// that lock the configuration object (as the extension methods do) take a different lock
        /// and so are not ordered with these operations.
        /// </summary>
        private readonly Dictionary<string, IConfigurationProperty> _dict = new Dictionary<string, IConfigurationProperty>();

        public Configuration() { }

        /// <summary>
        /// Gets the number of configuration properties contained in the configuration.
        /// </summary>
        public int Count
        {
            get
            {
                // The lock makes the count consistent with any concurrent Add or Remove, but it
                // may be stale as soon as it is returned.
                lock (_dict)
                {
                    return _dict.Count;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IConfigurationProperty"/> with the specified <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The identifier of the configuration property.</param>
        /// <returns>The <see cref="IConfigurationProperty"/> with the specified <paramref name="id"/>.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="id"/> is null.</exception>
        /// <exception cref="System.ArgumentException">The length of <paramref name="id"/> is zero or white space.</exception>
        /// <exception cref="KeyNotFoundException"><paramref name="id"/> does not exist in the configuration.</exception>
        public IConfigurationProperty this[string id]
        {
            get
            {
                // A null id throws before the lock is taken; a well-formed id that is absent
                // throws KeyNotFoundException from the dictionary lookup.
                if (id == null)
                    throw new ArgumentNullException(nameof(id), "Value cannot be null.");

                if (string.IsNullOrWhiteSpace(id))
                    throw new ArgumentException("Configuration property identifier is invalid.");

                lock (_dict)
                    return _dict[id];
            }
        }

        /// <summary>
        /// Determines whether the configuration contains the specified <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The identifier of the configuration property to locate.</param>
        /// <returns><c>true</c> if the configuration contains a property with the specified <paramref name="id"/>; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="id"/> is null.</exception>
        /// <exception cref="System.ArgumentException">The length of <paramref name="id"/> is zero or white space.</exception>
        public bool Contains(string id)
        {
            if (id == null)
                throw new ArgumentNullException(paramName: nameof(id), message: "Value cannot be null.");

            // 식별자의 유효성 검사 
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Configuration property identifier is invalid.");

            // Thread-Safe
            lock (_dict)
                return _dict.ContainsKey(id);
        }

        /// <summary>
        /// Determines whether the configuration contains the specified <paramref name="id"/> and retrieves the value of the configuration property.
        /// </summary>
        /// <param name="id">The identifier of the configuration property to locate.</param>
        /// <param name="prop">
        /// When this method returns, the <see cref="IConfigurationProperty"/> if the configuration contains a property with the specified <paramref name="id"/>;
        /// otherwise, the default null.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns><c>true</c> if the configuration contains a property with the specified <paramref name="id"/>; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="id"/> is null.</exception>
        /// <exception cref="System.ArgumentException">The length of <paramref name="id"/> is zero or white space.</exception>
        public bool TryGet(string id, out IConfigurationProperty prop)
        {
            // The out value is cleared first so it is null on a false return; an invalid id still
            // throws from Contains rather than returning false.
            prop = null;
            // Contains takes the same lock again; this works because Monitor locks are re-entrant
            // on the same thread, and holding the outer lock keeps the check and the read atomic.
            lock (_dict)
            {
                if (!Contains(id))
                    return false;

                prop = _dict[id];
                return true;
            }
        }

        /// <summary>
        /// Add the property to the current configuration.
        /// </summary>
        /// <param name="prop">The <see cref="IConfigurationProperty"/> to be add to the configuration.</param>
        /// <param name="overwrite">
        /// <c>true</c> if override the existing properties; otherwise, <c>false</c>.
        /// The default is <c>false</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if <see cref="IConfigurationProperty"/> is successfully added to the configuration; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="prop"/> is null.</exception>
        /// <exception cref="System.ArgumentException">The length of <paramref name="prop"/>.ID is zero or white space.</exception>
        public bool Add(IConfigurationProperty prop, bool overwrite = false)
        {
            if (prop == null)
                throw new ArgumentNullException(paramName: nameof(prop), message: "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(prop.ID))
                throw new ArgumentException(message: "Property identifier is invalid.");

            // The existence check, the removal and the insertion run under one lock so no other
            // thread can add the same id in between and make Dictionary.Add throw.
            lock (_dict)
            {
                if (Contains(prop.ID))
                {
                    if (!overwrite)
                        return false;

                    // Remove re-enters the lock already held here, which is allowed because the
                    // lock is re-entrant.
                    Remove(prop.ID);
                }

                _dict.Add(prop.ID, prop);
            }
            // With overwrite false, an existing id is left untouched and false is returned; with
            // overwrite true the new property always replaces the old one.
            return true;
        }

        /// <summary>
        /// Removes the configuration property with the specified <paramref name="id"/>.
        /// </summary>
        /// <param name="id">The identifier of the configuration property to remove.</param>
        /// <returns><c>true</c> if the configuration property for the specified <paramref name="id"/> is removed; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="id"/> is null.</exception>
        /// <exception cref="System.ArgumentException">The length of <paramref name="id"/> is zero or white space.</exception>
        public bool Remove(string id)
        {
            if (id == null)
                throw new ArgumentNullException("id", "Value cannot be null.");

            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Configuration property identifier is invalid.");

            lock (_dict)
                return _dict.Remove(id);
        }

        /// <summary>
        /// Remove all configuration properties from the configuration.
        /// </summary>
        public void Clear()
        {
            lock (_dict)
                _dict.Clear();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the configuration.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}"/> for the configuration.</returns>
        public IEnumerator<IConfigurationProperty> GetEnumerator()
        {
            // Only obtaining the enumerator is locked; iterating afterwards runs outside the lock,
            // so a concurrent Add, Remove or Clear can make the enumerator throw on its next
            // MoveNext.
            lock (_dict)
                return _dict.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the configuration.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> for the configuration.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (_dict)
                return _dict.Values.GetEnumerator();
        }
    }
}
