namespace AppFramework.Configuration
{
    /// <summary>
    /// Configuration definition file loader interface.
    /// </summary>
    public interface IConfigurationLoader
    {
        /// <summary>
        /// Loads the configuration definition file, and informations to configuration collection.
        /// </summary>
        /// <param name="fileName">The configuration definition file name.</param>
        /// <param name="config">The <see cref="IConfiguration"/> value cannot be null.</param>
        /// <param name="valueConverter">The <see cref="IConfigurationPropertyValueConverter"/> or null.</param>
        void Load(string fileName, IConfiguration config, IConfigurationPropertyValueConverter valueConverter = null);

        /// <summary>
        /// Saves the configuration definition file with informations from configuration collection.
        /// </summary>
        /// <param name="fileName">The configuration definition file name.</param>
        /// <param name="config">The <see cref="IConfiguration"/> value cannot be null.</param>
        /// <param name="valueConverter">The <see cref="IConfigurationPropertyValueConverter"/> or null.</param>
        void Save(string fileName, IConfiguration config, IConfigurationPropertyValueConverter valueConverter = null);
    }
}
