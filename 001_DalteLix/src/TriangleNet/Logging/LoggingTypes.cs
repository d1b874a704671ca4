using System;

namespace TriangleNet.Logging
{
    public interface ILogItem
    {
        DateTime Time { get; }

        LogLevel Level { get; }

        string Message { get; }

        string Info { get; }
    }

    /// <summary>
    /// Ordered Info 0 to Error 2, the reverse of DalteLix.Debug.LogLevel, so raw ints do not
    /// compare across the two.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Warning,
        Error,
    }
}
