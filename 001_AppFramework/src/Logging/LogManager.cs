/*
 * Loggers handed out by GetLogger keep no sinks of their own and send every write back to the
 * manager. The manager drops a write when its own or the logger's switch is off, or when the level
 * ranks below either output level. Otherwise it copies the sinks for the logger's identifier and
 * for -1 while holding the lock, then calls them outside it. One lock on the sink dictionary
 * guards every change to it and every read of it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AppFramework.Logging
{
    /// <summary>
    /// Hands out the loggers and routes what they write to the sinks added for their identifier,
    /// and to those added for every identifier (-1).
    /// </summary>
    public class LogManager : ILogManager
    {
        /// <summary>
        /// Maps each logger identifier to its sinks; the key -1 holds sinks that receive the output
        /// of every identifier.
        /// </summary>
        private readonly Dictionary<int, List<ILogSink>> _sinks = new Dictionary<int, List<ILogSink>>();

        public bool IsOutputEnabled { get; set; } = true;

        public LogLevel OutputLevel { get; set; } = LogLevel.Trace;

        public ILogger GetLogger(object source, int id = 0)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source), "Value cannot be null.");

            return new Logger(this, source, id);
        }

        public void AddLogSink(ILogSink sink, int id = 0)
        {
            if (sink == null)
                throw new ArgumentNullException(nameof(sink), "Value cannot be null.");

            lock (_sinks)
            {
                // The list is made when the first sink arrives for an identifier; adding the same
                // sink twice makes it receive each write twice.
                if (!_sinks.TryGetValue(id, out List<ILogSink> list))
                    _sinks.Add(id, list = new List<ILogSink>());

                list.Add(sink);
            }
        }

        public bool RemoveLogSink(ILogSink sink, int id = 0)
        {
            // Returns false when the identifier has no list or the sink is not in it; only one
            // occurrence is removed, and an emptied list stays in the dictionary.
            lock (_sinks)
                return _sinks.TryGetValue(id, out List<ILogSink> list) && list.Remove(sink);
        }

        public void RemoveAllLogSinks(int id = -1)
        {
            lock (_sinks)
            {
                // -1 clears the sinks of every identifier, not only those added under -1.
                if (id == -1)
                    _sinks.Clear();
                else
                    _sinks.Remove(id);
            }
        }

        // Writes to the sinks of the identifier and of every identifier while the output is enabled.
        private void Write(Logger logger, LogLevel level, DateTimeOffset timestamp, string content, string caller)
        {
            if (!IsOutputEnabled || !logger.IsEnabled || level < OutputLevel || level < logger.OutputLevel)
                return;

            // Copying under the lock lets the sinks run without holding it, so a sink that adds or
            // removes sinks does not change the list being walked.
            var targets = new List<ILogSink>();
            lock (_sinks)
            {
                if (_sinks.TryGetValue(logger.ID, out List<ILogSink> list))
                    targets.AddRange(list);

                // Without the identifier check, a logger whose ID is -1 would get each of the -1
                // sinks twice.
                if (logger.ID != -1 && _sinks.TryGetValue(-1, out list))
                    targets.AddRange(list);
            }

            // For example, a source whose ToString gives "Main" and a caller of "Load" give
            // "Main.Load"; with no caller, only "Main".
            string source = caller == null ? logger.Source.ToString() : logger.Source + "." + caller;
            foreach (ILogSink sink in targets)
                sink.Write(level, timestamp, source, content);
        }

        private sealed class Logger : ILogger
        {
            private readonly LogManager _manager;

            public Logger(LogManager manager, object source, int id)
            {
                _manager = manager;
                Source = source;
                ID = id;
            }

            public object Source { get; }

            public int ID { get; }

            public bool IsEnabled { get; set; } = true;

            public LogLevel OutputLevel { get; set; } = LogLevel.Trace;

            /// <summary>
            /// When the caller argument is not passed, the compiler fills it with the calling
            /// member's name.
            /// </summary>
            public void Write(LogLevel level, DateTimeOffset timestamp, string content, [CallerMemberName] string caller = null)
            {
                _manager.Write(this, level, timestamp, content, caller);
            }
        }
    }

    /// <summary>
    /// Writes to an <see cref="ILogger"/> at a given level, stamped with the present time.
    /// </summary>
    public static class ILoggerExtensions
    {
        public static void Error(this ILogger logger, string content, [CallerMemberName] string caller = null)
        {
            // The caller is passed on, so the logged name is the member that called Error, not
            // Error itself.
            logger.Write(LogLevel.Error, DateTimeOffset.Now, content, caller);
        }
    }
}
