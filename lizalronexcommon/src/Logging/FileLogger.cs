/*
 * Appends every log entry, whatever its level, to a per-day file inside one directory. The
 * constructor resolves the directory and creates it once. Log then builds the file name from the
 * current UTC date on every call, so entries move to a new file when the UTC date rolls over. One
 * static lock is shared by all instances, so loggers for different categories in the process take
 * turns appending instead of interleaving.
 */
using Microsoft.Extensions.Logging;

namespace li.zalronex.common.Logging
{
    public class FileLogger : ILogger
    {
        private string logDirectory;
        static object _lock = new object();

        public FileLogger(string path)
        {
            // A relative path is resolved against the application's base directory, not the
            // current working directory.
            if (!Path.IsPathRooted(path))
            {
                logDirectory = Path.Combine(AppContext.BaseDirectory, path);
            }
            else
            {
                logDirectory = path;
            }
            CheckAndCreateFilePath();
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // If no formatter is supplied, nothing is written for the call.
            if (formatter != null)
            {
                lock (_lock)
                {
                    var logFile = Path.Combine(logDirectory, DateTime.UtcNow.ToString("yyyy-MM-dd") + "_log.log");
                    var date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                    var nl = Environment.NewLine;
                    string exMessage = "";
                    if (exception != null)
                    {
                        // The exception block starts on a new line with the type name and message,
                        // then the stack trace, and ends with a newline.
                        exMessage = $"{nl}{exception.GetType()?.ToString() + ": " + exception.Message}{nl}{exception.StackTrace}" + nl;
                    }
                    File.AppendAllText(logFile, $"{date}\t{logLevel.ToString()}\t" + formatter(state, exception) + nl + exMessage);
                }
            }
        }

        private void CheckAndCreateFilePath()
        {
            if (!Directory.Exists(logDirectory))
                Directory.CreateDirectory(logDirectory);
        }
    }
}
