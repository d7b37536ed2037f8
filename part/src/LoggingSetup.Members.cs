using Microsoft.Extensions.Logging;

internal sealed partial class LoggingSetup
{
    public sealed partial class ConsoleLogFormatter
    {
        private static string GetLogLevelText(LogLevel logLevel) => logLevel switch
        {
            LogLevel.Trace => "trce",
            LogLevel.Debug => "dbug",
            LogLevel.Information => "info",
            LogLevel.Warning => "warn",
            LogLevel.Error => "fail",
            LogLevel.Critical => "crit",
            _ => logLevel.ToString()
        };
    }
}
