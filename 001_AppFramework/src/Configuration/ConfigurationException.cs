namespace AppFramework.Configuration
{
    using System;

    /// <summary>
    /// The exception that is thrown when an error occurs with the settings.
    /// </summary>
    public class ConfigurationException : FrameworkException
    {
        /// <summary>
        /// Derives from FrameworkException so loader failures can be caught apart from other
        /// framework errors.
        /// </summary>
        public ConfigurationException() { }

        public ConfigurationException(string message) : base(message) { }

        public ConfigurationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
