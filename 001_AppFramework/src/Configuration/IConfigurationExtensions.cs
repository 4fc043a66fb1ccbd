namespace AppFramework.Configuration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides extended static methods for the <see cref="IConfiguration"/> interface.
    /// </summary>
    public static class IConfigurationExtensions
    {
        /// <summary>
        /// Gets the value of the configuration property with the specified <paramref name="id"/>.
        /// </summary>
        /// <typeparam name="T">The type of the value associated with the configuration property.</typeparam>
        /// <param name="config">The <see cref="IConfiguration"/>.</param>
        /// <param name="id">The identifier of the configuration property.</param>
        /// <returns>The value of the configuration property with the specified <paramref name="id"/>.</returns>
        /// <exception cref="KeyNotFoundException">An error occurs if <paramref name="id"/> does not exist.</exception>
        /// <exception cref="InvalidCastException"><typeparamref name="T"/> is not equal to <see cref="IConfigurationProperty.ValueType"/>.</exception>
        /// <remarks>
        /// This method performs the same task as the <see cref="IConfiguration.this[string id]"/> property, but directly returns data of the type specified by the generic type.
        /// </remarks>
        public static T GetValue<T>(this IConfiguration config, string id)
        {
            // This locks the configuration object, not the dictionary inside Configuration, so it
            // only keeps out other callers of these extensions.
            lock (config)
                return (T)config[id].Value;
        }

        /// <summary>
        /// Determines whether the configuration contains the specified <paramref name="id"/> and retrieves the value of the configuration property.
        /// </summary>
        /// <typeparam name="T">The type of the value associated with the configuration property found.</typeparam>
        /// <param name="config">The <see cref="IConfiguration"/>.</param>
        /// <param name="id">The identifier of the configuration property to locate.</param>
        /// <param name="value">
        /// When this method returns, the value associated with the specified key, if the key is found;
        /// otherwise, the default value for the type of the value parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns><c>true</c> if the configuration contains the configuration property with the specified <paramref name="id"/>; otherwise, <c>false</c>.</returns>
        public static bool TryGetValue<T>(this IConfiguration config, string id, out T value)
        {
            // The value is left as default(T) whenever the id is not found.
            value = default(T);
            lock (config)
            {
                if (!config.TryGet(id, out IConfigurationProperty prop))
                    return false;

                // The cast can throw even when the id is found, if T does not match the stored
                // value.
                value = (T)prop.Value;
                return true;
            }
        }
    }
}
