/*
 * Logging helpers that attach a common set of properties to log entries: host, machine name,
 * container flag, entry assembly name and any CustomProperties. The set is attached either as
 * logger scope state or inside events posted straight to a Seq server. GetProperties builds the
 * set and GetCachedProperties reuses it until CustomProperties is replaced. The enriching provider
 * and ElnetixBeginScope push the set as a scope. The WithPayload methods wrap one log call in a
 * scope holding a Payload property. The ToServer methods post a raw event over HTTP, then write
 * the same message through the local logger.
 */
using Microsoft.Extensions.Logging;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;

namespace li.zalronex.common.Logging;

/// <summary>
/// Provider decorator that pushes <see cref="ElnetixLoggerExtension.GetCachedProperties"/> as a scope
/// around every log call of the loggers it hands out, so the global properties reach every
/// provider, not only those that read them on their own.
/// </summary>
internal sealed class ElnetixEnrichingLoggerProvider : ILoggerProvider, ISupportExternalScope
{
    private readonly ILoggerProvider _inner;

    public ElnetixEnrichingLoggerProvider(ILoggerProvider inner) => _inner = inner;

    public ILogger CreateLogger(string categoryName)
        => new EnrichingLogger(_inner.CreateLogger(categoryName));

    public void SetScopeProvider(IExternalScopeProvider scopeProvider)
    {
        // Forwarded so that an inner provider using external scopes reads the same scope stack the
        // logger factory manages.
        if (_inner is ISupportExternalScope sup) sup.SetScopeProvider(scopeProvider);
    }

    public void Dispose() => _inner.Dispose();

    private sealed class EnrichingLogger : ILogger
    {
        private readonly ILogger _inner;

        public EnrichingLogger(ILogger inner) => _inner = inner;

        public IDisposable BeginScope<TState>(TState state) => _inner.BeginScope(state);

        public bool IsEnabled(LogLevel logLevel) => _inner.IsEnabled(logLevel);

        public void Log<TState>(
            LogLevel logLevel,
            EventId eventId,
            TState state,
            Exception? exception,
            Func<TState, Exception?, string> formatter)
        {
            // A fresh scope with the global properties wraps each single call and closes right
            // after it. Providers that read scopes therefore see Host, App and the rest on every
            // entry, without callers opening a scope themselves.
            using (_inner.BeginScope(ElnetixLoggerExtension.GetCachedProperties()))
                _inner.Log(logLevel, eventId, state, exception, formatter);
        }
    }
}

public abstract class ElnetixLoggedService<T>
{
    protected readonly ILogger<T> _logger;
    private IConfiguration _configuration;
    public ElnetixLoggedService(ILogger<T> logger, IConfiguration config)
    {
        _configuration = config;

        _logger = logger;

        // Opens the global-property scope once per instance. The returned handle is not kept.
        _logger.ElnetixBeginScope();
    }

    protected void LogInformationToServer(string message, params object[] p)
    {
        // Both keys are read on every call. A missing key yields null, which leads to the default
        // server URL and to no API key header.
        var seqServerUrl = _configuration.GetSection("Seq:ServerUrl")?.Value;
        var apiKey = _configuration.GetSection("Seq:ApiKey")?.Value;

        _logger.LogInformationToServer(seqServerUrl, apiKey, message, p);
    }
}

public static class ElnetixLoggerExtension
{
    /// <summary>
    /// The payload lives under the Payload key of a scope that exists only for this one LogError
    /// call. A string is passed as is, and anything else is JSON-serialized first.
    /// </summary>
    public static void LogErrorWithPayload<T>(this ILogger<T> logger, object payload, Exception ex, string message, params object[] p)
    {
        using (logger.BeginScope(new Dictionary<string, object>
        {
            ["Payload"] = payload is string s ? s : JsonSerializer.Serialize(payload)
        }))
            logger.LogError(ex, message, p);
    }

    public static void LogErrorWithPayload<T>(this ILogger<T> logger, object payload, string message, params object[] p)
    {
        using (logger.BeginScope(new Dictionary<string, object>
        {
            ["Payload"] = payload is string s ? s : JsonSerializer.Serialize(payload)
        }))
            logger.LogError(message, p);
    }

    public static void LogCriticalWithPayload<T>(this ILogger<T> logger, object payload, string message, params object[] p)
    {
        using (logger.BeginScope(new Dictionary<string, object>
        {
            ["Payload"] = payload is string s ? s : JsonSerializer.Serialize(payload)
        }))
            logger.LogCritical(message, p);
    }


    /// <summary>
    /// Unlike the error and critical variants, a string payload is serialized too, so it is stored
    /// as a quoted JSON string.
    /// </summary>
    public static void LogInformationWithPayload<T>(this ILogger<T> logger, object payload, string message, params object[] p)
    {
        using (logger.BeginScope(new Dictionary<string, object>
        {
            ["Payload"] = JsonSerializer.Serialize(payload)
        }))
            logger.LogInformation(message, p);
    }

    public static void LogWarningWithPayload<T>(this ILogger<T> logger, object payload, string message, params object[] p)
    {
        using (logger.BeginScope(new Dictionary<string, object>
        {
            ["Payload"] = JsonSerializer.Serialize(payload)
        }))
            logger.LogWarning(message, p);
    }

    public static void LogDebugWithPayload<T>(this ILogger<T> logger, object payload, string message, params object[] p)
    {
        using (logger.BeginScope(new Dictionary<string, object>
        {
            ["Payload"] = JsonSerializer.Serialize(payload)
        }))
            logger.LogDebug(message, p);
    }

    public static void LogInformationToServerWithPayload<T>(this ILogger<T> logger, IConfiguration config, object? payload, string messageTemplate, params object[] args)
    {
        var seqServerUrl = config.GetSection("Seq:ServerUrl")?.Value;
        var apiKey = config.GetSection("Seq:ApiKey")?.Value;

        logger.LogInformationToServerWithPayload(seqServerUrl, apiKey, payload, messageTemplate, args);
    }
    /// <summary>
    /// Posts one Information event to Seq in the raw shape {Events:[event]}, synchronously, then
    /// writes the same template and arguments to the local logger. Properties are merged in this
    /// order: global properties first, then each key/value pair FormattedLogValues yields for the
    /// template and args (added only where the key is still free), then Payload, which overrides.
    /// </summary>
    public static void LogInformationToServerWithPayload<T>(this ILogger<T> logger, string? seqUrl, string? apiKey, object? payload, string messageTemplate, params object[] args)
    {
        if (string.IsNullOrEmpty(seqUrl))
        {
            seqUrl = "https://seq.example";
        }

        // Appended on every call, so the configured URL is expected to be the server base without
        // the endpoint path.
        seqUrl += "/api/events/raw";

        var properties = GetProperties();

        var formattedLogValues = new li.zalronex.common.Logging.microsoft.FormattedLogValues(messageTemplate, args);
        foreach (var property in formattedLogValues)
        {
            if (!properties.ContainsKey(property.Key))
            {
                properties.Add(property.Key, property.Value);
            }
        }

        if (payload != null)
        {
            // The payload replaces a custom property or placeholder that is also named Payload.
            properties["Payload"] = payload;
        }

        var eventLog = new Dictionary<string, object>
        {
            ["Level"] = "Information",
            ["MessageTemplate"] = messageTemplate,
            ["Timestamp"] = DateTime.UtcNow.ToString("o"),
            ["Properties"] = properties
        };

        var seqPayload = new { Events = new[] { eventLog } };

        using (var client = new HttpClient())
        {
            if (!string.IsNullOrEmpty(apiKey))
            {
                client.DefaultRequestHeaders.Add("X-Seq-ApiKey", apiKey);
            }

            var content = JsonContent.Create(seqPayload,
                new MediaTypeHeaderValue("application/json"));

            // Blocks the calling thread until the post completes. A server that cannot be reached
            // is logged, and the local entry below is still written.
            try
            {
                // PostAsync does not throw for a non-success status code, so that case does not
                // reach the catch below. The response body is read and dropped. Exceptions other
                // than the two caught types propagate to the caller.
                var result = client.PostAsync(seqUrl, content).GetAwaiter().GetResult();
                result.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
            {
                logger.LogWarning(e, "Could not send the log entry to {SeqUrl}", seqUrl);
            }
        }

        // With a payload, the local entry goes through LogInformationWithPayload and so also
        // carries Payload as scope state.
        if (payload != null)
        {
            logger.LogInformationWithPayload(payload, messageTemplate, args);
        }
        else
        {
            logger.LogInformation(messageTemplate, args);
        }
    }


    public static void LogInformationToServer<T>(this ILogger<T> logger, string? seqUrl, string? apiKey, string messageTemplate, params object[] args)
    {
        logger.LogInformationToServerWithPayload(seqUrl, apiKey, null, messageTemplate, args);
    }

    public static void LogInformationToServer<T>(this ILogger<T> logger, IConfiguration config, string messageTemplate, params object[] args)
    {
        var seqServerUrl = config.GetSection("Seq:ServerUrl")?.Value;
        var apiKey = config.GetSection("Seq:ApiKey")?.Value;

        logger.LogInformationToServerWithPayload(seqServerUrl, apiKey, null, messageTemplate, args);
    }

    public static ILogger<T> ElnetixBeginScope<T>(this ILogger<T> logger)
    {
        // The handle from BeginScope is not stored, and nothing here disposes it.
        logger.BeginScope(GetProperties());

        return logger;
    }

    public static string LoggingHostName => Environment.GetEnvironmentVariable("HOSTNAME") ?? Environment.MachineName;

    private static Dictionary<string, object> _cachedProperties;
    /// <summary>
    /// Remembers which CustomProperties instance _cachedProperties was built from.
    /// </summary>
    private static Dictionary<string, object> _cachedFor;

    public static Dictionary<string, object> GetCachedProperties()
    {
        // Rebuilt only when CustomProperties is assigned a different dictionary instance, compared
        // by reference. Adding or changing entries inside the same dictionary keeps the earlier
        // cached copy. Assigning null after a non-null value also triggers a rebuild.
        if (_cachedProperties == null ||
            !ReferenceEquals(_cachedFor, CustomProperties))
        {
            _cachedProperties = GetProperties();
            _cachedFor = CustomProperties;
        }

        return _cachedProperties;
    }

    /// <summary>
    /// Returns a new dictionary on each call. Custom entries are copied first, and built-in ones
    /// are added only for keys still free, so a custom entry wins. Example: with CustomProperties
    /// {Host: "a", Env: "x"}, the result holds Host "a" and Env "x", plus MachineName, Docker and
    /// App.
    /// </summary>
    public static Dictionary<string, object> GetProperties()
    {
        // Docker is true only when the variable equals exactly "true". Any other value, or no
        // variable at all, gives false.
        var runningInDocker = Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER") == "true";

        var properties = new Dictionary<string, object>
        {
            ["Host"] = LoggingHostName,
            ["MachineName"] = Environment.MachineName,
            ["Docker"] = runningInDocker,
            ["App"] = Assembly.GetEntryAssembly()?.GetName()?.Name
        };

        var allProps = new Dictionary<string, object>();

        if (CustomProperties != null)
        {
            foreach (var kvp in CustomProperties)
            {
                if (!allProps.ContainsKey(kvp.Key))
                {
                    allProps.Add(kvp.Key, kvp.Value);
                }
            }

            foreach (var kvp in properties)
            {
                if (!allProps.ContainsKey(kvp.Key))
                {
                    allProps.Add(kvp.Key, kvp.Value);
                }
            }
        }
        else
        {
            foreach (var kvp in properties)
            {
                if (!allProps.ContainsKey(kvp.Key))
                {
                    allProps.Add(kvp.Key, kvp.Value);
                }
            }
        }

        return allProps;
    }

    /// <summary>
    /// Replacing this dictionary invalidates the cache kept by GetCachedProperties.
    /// </summary>
    public static Dictionary<string, object> CustomProperties { get; set; }
}
