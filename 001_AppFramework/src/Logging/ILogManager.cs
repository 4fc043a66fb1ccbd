using System;

namespace AppFramework.Logging
{
    /// <summary>
    /// A class that manages <see cref="ILogger"/> instances.
    /// This class provides a new <see cref="ILogger"/> instance and
    /// replaceable output destination of all (or specified) the <see cref="ILogger"/> instances output.
    /// </summary>
    public interface ILogManager
    {
        /// <summary>
        /// Gets or sets a value indicating that the log output is enabled in the process.
        /// </summary>
        /// <value>
        /// <c>true</c> if the log output is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsOutputEnabled { get; set; }

        /// <summary>
        /// Gets or sets the minimum output level of the <see cref="ILogger"/> of this <see cref="ILogManager"/>.
        /// </summary>
        /// <value>
        /// The minimum output level of the <see cref="ILogger"/>.
        /// </value>
        LogLevel OutputLevel { get; set; }

        /// <summary>
        /// Creates a new <see cref="ILogger"/> for output log.
        /// </summary>
        /// <param name="source">The output log source (any object).</param>
        /// <param name="id">The output log identifier.</param>
        /// <returns>A new <see cref="ILogger"/> instance.</returns>
        /// <exception cref="ArgumentNullException">Value of the <paramref name="source"/> is null.</exception>
        ILogger GetLogger(object source, int id = 0);

        /// <summary>
        /// Adds a log output destination.
        /// A multiple writing destination can be specified for an output log identifier with using identifier parameter.
        /// </summary>
        /// <param name="sink">A <see cref="ILogSink"/> to be add the log output.</param>
        /// <param name="id">
        /// The specified log identifier (or identifier -1) that the logger outputs to the log sink.
        /// </param>
        void AddLogSink(ILogSink sink, int id = 0);

        /// <summary>
        /// Removes the specified log output destination.
        /// </summary>
        /// <param name="sink">The <see cref="ILogSink"/> to be remove the log output.</param>
        /// <param name="id">The specified log identifier.</param>
        /// <returns>
        /// <c>true</c> if the log sink was successfully removed; otherwise, <c>false</c>.
        /// </returns>
        bool RemoveLogSink(ILogSink sink, int id = 0);

        /// <summary>
        /// Removes all the log output destinations.
        /// If the identifier specified -1, removes all log sinks that registered with any identifier.
        /// </summary>
        /// <param name="id">The specified log identifier, or specify -1 for all identifiers.</param>
        void RemoveAllLogSinks(int id = -1);
    }
}
