// Stand-in for Triangle.NET's logging types (ILog, LogItem) that its Log singleton stores.
using System;
using System.Collections.Generic;

namespace TriangleNet.Logging
{
    public interface ILog<T> where T : ILogItem
    {
        void Add(T item);

        void Clear();

        void Info(string message);

        void Error(string message, string info);

        void Warning(string message, string info);

        IList<T> Data { get; }

        LogLevel Level { get; }
    }

    public class LogItem : ILogItem
    {
        public LogItem(LogLevel level, string message) : this(level, message, "")
        {
        }

        public LogItem(LogLevel level, string message, string info)
        {
            Time = DateTime.Now;
            Level = level;
            Message = message;
            Info = info;
        }

        public DateTime Time { get; }

        public LogLevel Level { get; }

        public string Message { get; }

        public string Info { get; }
    }
}
