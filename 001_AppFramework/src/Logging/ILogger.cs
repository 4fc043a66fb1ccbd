using System;
using System.Runtime.CompilerServices;

namespace AppFramework.Logging
{
    /// <summary>
    /// An interface that providing the log output for an component.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Gets or sets a value indicating that the log output is
        /// enabled by this <see cref="ILogger"/> instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if the log output is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the minimum output level of the <see cref="ILogManager"/>.
        /// </summary>
        /// <value>
        /// The minimum output level of the <see cref="ILogger"/>.
        /// </value>
        LogLevel OutputLevel { get; set; }

        /// <summary>
        /// Writes the specified log by log level, output time and output string.
        /// The source of the log output destination is handed over to the caller member name of the method name.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="timestamp">The output time.</param>
        /// <param name="content">The output string.</param>
        /// <param name="caller">The caller member name.</param>
        void Write(LogLevel level, DateTimeOffset timestamp, string content, [CallerMemberName] string caller = null);
    }
}
