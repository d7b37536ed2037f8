using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Logging.Console;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

var builder = Host.CreateApplicationBuilder(args);
builder.Services.Configure<CacheOptions>(builder.Configuration.GetSection("CacheOptions"));
builder.Logging.ClearProviders();
builder.Logging.AddConsole(o => o.FormatterName = MessageCatalog.GetString(-32041943))
    .AddConsoleFormatter<LoggingSetup.ConsoleLogFormatter, ConsoleFormatterOptions>();
var cancellationTokenSource = new CancellationTokenSource();
builder.Services.AddSingleton(cancellationTokenSource);
builder.Services.AddSingleton<DeviceIdProvider>();
builder.Services.AddSingleton<PoolClient>();
builder.Services.AddSingleton<TrainerService>();
builder.Services.AddSingleton<MiningStatusMonitor>();
builder.Services.AddSingleton<TrainingScheduler>();
builder.Services.AddSingleton<ChainStore>();
builder.Services.AddSingleton<TrainerRegistry>();
builder.Services.AddHostedService<LocalApiService>();
using var host = builder.Build();
host.Services.GetRequiredService<TrainingScheduler>();
var lifetime = host.Services.GetRequiredService<IHostApplicationLifetime>();
cancellationTokenSource.Token.Register(lifetime.StopApplication);
lifetime.ApplicationStopping.Register(cancellationTokenSource.Cancel);
await host.RunAsync();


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
            string level = GetLogLevelText(logEntry.LogLevel);
            string timestamp = DateTime.UtcNow.ToString(MessageCatalog.GetString(-32041854));
            string source = MessageCatalog.GetString(-32043684) + logEntry.Category + MessageCatalog.GetString(-32041824);
            string message = logEntry.Formatter(logEntry.State, logEntry.Exception);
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
