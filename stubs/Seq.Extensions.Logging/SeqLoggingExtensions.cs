// Stand-in for the Seq.Extensions.Logging package (not served by the registry here).
// Only the member the project calls: AddSeq(IConfigurationSection). Each log entry is posted
// to "<ServerUrl>/api/events/raw" with the "X-Seq-ApiKey" header, in the same event shape that
// ElnetixLoggerExtension.LogInformationToServer sends.
using System.Collections.Concurrent;
using System.Net.Http.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Seq.Extensions.Logging;

public static class SeqLoggerExtensions
{
    public static ILoggingBuilder AddSeq(this ILoggingBuilder builder, IConfigurationSection configuration)
    {
        var serverUrl = configuration["ServerUrl"];
        if (string.IsNullOrEmpty(serverUrl)) return builder;
        var minimum = Enum.TryParse<LogLevel>(configuration["MinimumLevel"], true, out var level) ? level : LogLevel.Information;
        builder.Services.AddSingleton<ILoggerProvider>(new SeqLoggerProvider(serverUrl, configuration["ApiKey"], minimum));
        return builder;
    }
}

public sealed class SeqLoggerProvider : ILoggerProvider
{
    private readonly HttpClient _client = new();
    private readonly string _url;
    private readonly LogLevel _minimum;
    private readonly BlockingCollection<Dictionary<string, object>> _queue = new();
    private readonly Thread _sender;

    public SeqLoggerProvider(string serverUrl, string apiKey, LogLevel minimum)
    {
        _url = serverUrl.TrimEnd('/') + "/api/events/raw";
        _minimum = minimum;
        if (!string.IsNullOrEmpty(apiKey)) _client.DefaultRequestHeaders.Add("X-Seq-ApiKey", apiKey);
        _sender = new Thread(Send) { IsBackground = true };
        _sender.Start();
    }

    public ILogger CreateLogger(string categoryName) => new SeqLogger(this, categoryName);

    private void Send()
    {
        foreach (var entry in _queue.GetConsumingEnumerable())
        {
            try
            {
                _client.PostAsync(_url, JsonContent.Create(new { Events = new[] { entry } })).GetAwaiter().GetResult();
            }
            catch (HttpRequestException)
            {
                // The server is unreachable: the entry is dropped, as logging must not stop the caller.
            }
        }
    }

    public void Dispose()
    {
        _queue.CompleteAdding();
        _sender.Join(TimeSpan.FromSeconds(5));
        _client.Dispose();
    }

    private sealed class SeqLogger(SeqLoggerProvider provider, string category) : ILogger
    {
        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel >= provider._minimum && logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel) || provider._queue.IsAddingCompleted) return;
            var properties = new Dictionary<string, object> { ["SourceContext"] = category };
            var template = formatter(state, exception);
            if (state is IEnumerable<KeyValuePair<string, object>> values)
            {
                foreach (var pair in values)
                {
                    if (pair.Key == "{OriginalFormat}") template = pair.Value?.ToString() ?? template;
                    else properties[pair.Key] = pair.Value?.ToString();
                }
            }
            var entry = new Dictionary<string, object>
            {
                ["Level"] = logLevel.ToString(),
                ["MessageTemplate"] = template,
                ["Timestamp"] = DateTime.UtcNow.ToString("o"),
                ["Properties"] = properties
            };
            if (exception != null) entry["Exception"] = exception.ToString();
            provider._queue.TryAdd(entry);
        }
    }
}
