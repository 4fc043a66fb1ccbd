using System.Collections.Generic;

namespace AppFramework.Configuration
{
    /// <summary>
    /// Represents a configuration collection.
    /// </summary>
    public interface IConfiguration : IEnumerable<IConfigurationProperty>
    {
        /// <summary>
        /// Gets the number of configuration properties.
        /// </summary>
        /// <value>
        /// The number of configuration properties contained in the collection.
        /// </value>
        int Count { get; }

        /// <summary>
        /// Gets the value associated with the specified identifier from the <see cref="IConfiguration"/>.
        /// </summary>
        /// <param name="id">
        /// The property id that is the key of the configuration property.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns>The value of the specified configuration property identifier.</returns>
        /// <exception cref="KeyNotFoundException" >Not found the key.</exception>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="id"/> is null.</exception>
        /// <exception cref="ArgumentException">Value of the <paramref name="id"/> is empty.</exception>
        IConfigurationProperty this[string id] { get; }

        /// <summary>
        /// Determines whether the <see cref="IConfiguration"/> contains the specified configuration property.
        /// </summary>
        /// <param name="id">
        /// The configuration property id that is the key of the configuration property.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns><c>true</c> if the configuration property is found in the <see cref="IConfiguration"/>; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="id"/> is null.</exception>
        /// <exception cref="ArgumentException">Value of the <paramref name="id"/> is empty.</exception>
        bool Contains(string id);

        /// <summary>
        /// Gets the configuration property associated with the specified identifier.
        /// </summary>
        /// <param name="id">
        /// The configuration identifier of the configuration property.
        /// The value cannot be null or empty.
        /// </param>
        /// <param name="prop">
        /// When this method returns, contains the configuration property associated with
        /// the specified configuration property identifier, if the configuration property identifier is found; otherwise, null.
        /// </param>
        /// <returns>
        /// <c>true</c> if the container contains a configuration property with the specified configuration property identifier; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="id"/> is null.</exception>
        /// <exception cref="ArgumentException">Value of the <paramref name="id"/> is empty.</exception>
        bool TryGet(string id, out IConfigurationProperty prop);

        /// <summary>
        /// Adds the specified configuration property to the <see cref="IConfiguration"/>.
        /// </summary>
        /// <param name="prop">
        /// The <see cref="IConfigurationProperty"/> that contained id and value to add.
        /// The value cannot be null.
        /// </param>
        /// <param name="overwrite">
        /// <c>true</c> to overwrite the existing <see cref="IConfigurationProperty"/> for an already registered the property;
        /// <c>false</c> to return without being registered the property.
        /// </param>
        /// <returns>
        /// <c>true</c> if the configuration property was successfully added; false if the configuration property identifier is already present.
        /// </returns>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="prop"/> is null.</exception>
        /// <exception cref="ArgumentException">Value of the <paramref name="prop"/> is empty.</exception>
        bool Add(IConfigurationProperty prop, bool overwrite = false);

        /// <summary>
        /// Removes the configuration property with the specified identifier.
        /// </summary>
        /// <param name="id">
        /// The identifier of the configuration property.
        /// The value cannot be null or empty.
        /// </param>
        /// <returns><c>true</c> if the configuration property is successfully removed; otherwise, false.</returns>
        bool Remove(string id);

        /// <summary>
        /// Removes all the configuration property from the <see cref="IConfiguration"/>.
        /// </summary>
        void Clear();
    }
}
