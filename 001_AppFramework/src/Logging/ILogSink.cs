using System;

namespace AppFramework.Logging
{
    /// <summary>
    /// An interface that providing the log output destination for the <see cref="ILogManager"/>.
    /// </summary>
    public interface ILogSink
    {
        /// <summary>
        /// Writes the specified log by log level, output time, source, and output string.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <param name="timestamp">The output time.</param>
        /// <param name="source">The log source.</param>
        /// <param name="content">The output string.</param>
        void Write(LogLevel level, DateTimeOffset timestamp, string source, string content);
    }
}
