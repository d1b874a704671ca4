/*
 * An in-memory log of LogItems behind a single instance that the static constructor creates and
 * Instance exposes as ILog. Info, Warning and Error append items tagged with a level. Nothing is
 * printed or filtered here, and Data returns the live list.
 */
using System.Collections.Generic;
using TriangleNet.Logging;

namespace TriangleNet
{
    /// <summary>
    /// Implements the singleton pattern.
    /// </summary>
    public sealed class Log : ILog<LogItem>
    {
        static readonly Log instance;

        public static bool Verbose { get; set; }

        static Log()
        {
            instance = new Log();
        }

        private List<LogItem> log = new List<LogItem>();
        private LogLevel level;

        /// <summary>
        /// The private constructor keeps the static instance the only one.
        /// </summary>
        private Log() {}

        public static ILog<LogItem> Instance
        {
            get
            {
              return instance;
            }
        }

        #region ILog implementation

        /// <summary>
        /// Items are kept in insertion order until Clear.
        /// </summary>
        public void Add(LogItem item)
        {
            log.Add(item);
        }

        public void Clear()
        {
            log.Clear();
        }

        public void Info(string message)
        {
            log.Add(new LogItem(LogLevel.Info, message));
        }

        public void Warning(string message, string location)
        {
            log.Add(new LogItem(LogLevel.Warning, message, location));
        }

        public void Error(string message, string location)
        {
            log.Add(new LogItem(LogLevel.Error, message, location));
        }

        /// <summary>
        /// Returns the underlying list itself, so changes made through it alter the log directly.
        /// </summary>
        public IList<LogItem> Data
        {
            get { return log; }
        }

        public LogLevel Level
        {
            get { return level; }
        }

        #endregion
    }
}
