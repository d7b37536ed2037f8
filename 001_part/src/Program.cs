using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Logging.Console;

internal sealed partial class LoggingSetup
{
    public static volatile bool useColor;
    public static volatile bool useTimestamp;

    public sealed partial class ConsoleLogFormatter : ConsoleFormatter
    {
        public ConsoleLogFormatter() : base(MessageCatalog.GetString(-32041943))
        {
        }

        public override void Write<TState>(in LogEntry<TState> logEntry, IExternalScopeProvider scopeProvider, TextWriter textWriter)
        {
            string message;
            string level = GetLogLevelText(logEntry.LogLevel);
            string timestamp = DateTime.UtcNow.ToString(MessageCatalog.GetString(-32041854));
            string category = logEntry.Category;
            string source = MessageCatalog.GetString(-32043684) + category + MessageCatalog.GetString(-32041824);
            message = logEntry.Formatter(logEntry.State, logEntry.Exception);
            if (!string.IsNullOrEmpty(message))
            {
                if (logEntry.LogLevel == LogLevel.Error)
                {
                    textWriter.WriteLine($"{timestamp}{MessageCatalog.GetString(-32041640)}{level}{MessageCatalog.GetString(-32043678)}{source}{MessageCatalog.GetString(-32043054)}{message}");
                }
                else
                {
                    textWriter.WriteLine($"{timestamp}{MessageCatalog.GetString(-32041640)}{level}{MessageCatalog.GetString(-32041645)}{message}");
                }
            }
            if (logEntry.Exception != null)
            {
                textWriter.WriteLine(logEntry.Exception.ToString());
            }
            Console.ResetColor();
        }
    }
}
