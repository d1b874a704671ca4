/*
 * Log severities ordered from Error as 0 up to Silly as 5.
 */
namespace DalteLix.Debug
{
    public enum LogLevel
    {
        Error,
        Warning,
        Info,
        Verbose,
        Debug,
        Silly,
    }
}
