/*
 * Console formatter registered under the name elnetixConsoleFormatter. Each entry becomes one line
 * made of a UTC timestamp with milliseconds, a four-letter level code and the formatted message.
 * The category is added only for errors. When there is an exception, its full text follows on the
 * next lines. Write calls GetLogLevelString to turn the level into its code.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Logging.Console;

namespace li.zalronex.common.Logging;


public class ElnetixConsoleFormatter : ConsoleFormatter
{
    public ElnetixConsoleFormatter() : base("elnetixConsoleFormatter")
    {
    }

    public override void Write<TState>(
        in LogEntry<TState> logEntry,
        IExternalScopeProvider scopeProvider,
        System.IO.TextWriter textWriter)
    {
        string logLevelString = GetLogLevelString(logEntry.LogLevel);
        string timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff");

        var categoryString = "[" + logEntry.Category + "]";
           
        var message = logEntry.Formatter.Invoke(logEntry.State, logEntry.Exception);

        // An empty message writes no line, but an attached exception is still printed below it.
        if (!string.IsNullOrEmpty(message))
        {
            // Only LogLevel.Error shows the category. Critical also maps to ERRO but takes the
            // else branch, so it prints without the category.
            if (logEntry.LogLevel == LogLevel.Error)
            {
                textWriter.WriteLine($"{timestamp} [{logLevelString}] {categoryString} {message}");
            }
            else
            {
                textWriter.WriteLine($"{timestamp} [{logLevelString}]  {message}");
            }
        }

        if (logEntry.Exception != null)
        {
            textWriter.WriteLine(logEntry.Exception.ToString());
        }

        Console.ResetColor();
    }

    /// <summary>
    /// Trace and Debug share DBUG, and Error and Critical share ERRO. None, or any other value,
    /// gives ????.
    /// </summary>
    private string GetLogLevelString(LogLevel logLevel)
    {
        switch (logLevel)
        {
            case LogLevel.Trace:
            case LogLevel.Debug:
                return "DBUG";
            case LogLevel.Information:
                return "INFO";
            case LogLevel.Warning:
                return "WARN";
            case LogLevel.Error:
            case LogLevel.Critical:
                return "ERRO";
            default:
                return "????";
        }
    }
}
