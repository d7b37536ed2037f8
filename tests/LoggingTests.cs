using System.Globalization;
using li.zalronex.common.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using SeqStandIn;
using Xunit;

public class LoggingTests
{
    // Records entries with the scopes open at the time.
    private sealed class Capture : ILogger<LoggingTests>, ILoggerProvider
    {
        private readonly List<object> _open = new();
        public List<(LogLevel Level, string Text, Exception Ex, object[] Scopes)> Entries { get; } = new();
        public IDisposable BeginScope<TState>(TState state) { _open.Add(state); return new Pop(() => _open.Remove(state)); }
        public bool IsEnabled(LogLevel l) => true;
        public void Log<TState>(LogLevel level, EventId id, TState state, Exception ex, Func<TState, Exception, string> format)
            => Entries.Add((level, format(state, ex), ex, _open.ToArray()));
        public ILogger CreateLogger(string categoryName) => this;
        public void Dispose() { }
        private sealed class Pop(Action close) : IDisposable { public void Dispose() => close(); }
    }

    private static Dictionary<string, object> Props(object[] scopes)
    {
        var props = new Dictionary<string, object>();
        foreach (var pair in scopes.OfType<IEnumerable<KeyValuePair<string, object>>>().SelectMany(s => s)) props[pair.Key] = pair.Value;
        return props;
    }

    private static IConfiguration Config(params (string Key, string Value)[] pairs)
        => new ConfigurationBuilder().AddInMemoryCollection(pairs.ToDictionary(p => p.Key, p => p.Value)).Build();

    [Fact]
    public void LogInformationToServerReachesTheSeqServerAndLogsLocallyWithoutIt()
    {
        using var seq = new SeqServer(RunningProgram.FreePort());
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Seq:ServerUrl"] = seq.Url,
            ["Seq:ApiKey"] = "test-key",
        }).Build();

        NullLogger<LoggingTests>.Instance.LogInformationToServer(config, "solution {Nonce} sent", 42);

        Assert.True(seq.Received.TryTake(out var received, TimeSpan.FromSeconds(10)));
        Assert.Equal("test-key", received.ApiKey);
        Assert.Contains("42", received.Body);

        // With the server gone the call returns and the entry is still logged locally.
        var capture = new Capture();
        capture.LogInformationToServer($"http://127.0.0.1:{RunningProgram.FreePort()}", null, "solution {Nonce} sent", 43);
        Assert.Contains(capture.Entries, e => e.Level == LogLevel.Information && e.Text == "solution 43 sent");
    }

    [Fact]
    public void ElnetixAddLoggingWritesTheLogFileAndEnrichesEveryProvider()
    {
        var dir = Path.Combine(Path.GetTempPath(), "lz" + Guid.NewGuid());
        var capture = new Capture();
        using (var sp = new ServiceCollection().AddLogging(b =>
               {
                   b.Services.AddSingleton<ILoggerProvider>(capture);
                   b.ElnetixAddLogging(null, logToFile: true, logPath: dir);
               }).BuildServiceProvider())
        {
            var logger = sp.GetRequiredService<ILogger<LoggingTests>>();
            logger.LogInformation("file {N}", 5);
            logger.LogError(new InvalidOperationException("boom"), "failed");
        }

        var file = Assert.Single(Directory.GetFiles(dir));
        Assert.Matches(@"\d{4}-\d\d-\d\d_log\.log$", file);
        var nl = Environment.NewLine;
        var text = File.ReadAllText(file);
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\tInformation\tfile 5\r?\n\S+ \S+\tError\tfailed", text);
        Assert.Contains("failed" + nl + nl + "System.InvalidOperationException: boom" + nl, text);
        // Providers registered before the call get the global properties as a scope.
        Assert.Equal(ElnetixLoggerExtension.LoggingHostName, Props(capture.Entries[0].Scopes)["Host"]);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ElnetixAddLoggingAddsSeqOnlyWhenAnApiKeyIsConfigured()
    {
        using var seq = new SeqServer(RunningProgram.FreePort());
        var configured = Config(("Seq:ServerUrl", seq.Url), ("Seq:ApiKey", "k"));
        using (var sp = new ServiceCollection().AddSingleton(configured).ElnetixAddLogging().BuildServiceProvider())
        {
            Assert.Equal(2, sp.GetServices<ILoggerProvider>().Count());
            var factory = sp.GetRequiredService<ILoggerFactory>();
            factory.CreateLogger("Microsoft.Hosting").LogWarning("filtered");
            factory.CreateLogger("App").LogWarning("to seq {N}", 7);
        }
        Assert.True(seq.Received.TryTake(out var received, TimeSpan.FromSeconds(10)));
        Assert.Equal("k", received.ApiKey);
        Assert.Contains("to seq {N}", received.Body);
        Assert.Empty(seq.Received);

        using var withoutKey = new ServiceCollection().ElnetixAddLogging(Config(("Seq:ServerUrl", seq.Url)).GetSection("Seq")).BuildServiceProvider();
        Assert.Single(withoutKey.GetServices<ILoggerProvider>());
    }

    [Fact]
    public void ConsoleFormatterWritesUtcTimeLevelMessageAndException()
    {
        static string Format(LogLevel level, string message, Exception ex = null)
        {
            var writer = new StringWriter();
            var scopes = new LoggerExternalScopeProvider();
            using (scopes.Push("scope-text"))
                new ElnetixConsoleFormatter().Write(new LogEntry<string>(level, "Cat", default, message, ex, (s, _) => s), scopes, writer);
            return writer.ToString();
        }
        var nl = Environment.NewLine;
        var ex = new InvalidOperationException("boom");

        var error = Format(LogLevel.Error, "failed", ex);
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} \[ERRO\] \[Cat\] failed\r?\n", error);
        Assert.EndsWith("failed" + nl + ex + nl, error);
        Assert.InRange(DateTime.ParseExact(error[..23], "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        Assert.DoesNotContain("scope-text", error);
        foreach (var (level, label) in new[] { (LogLevel.Trace, "DBUG"), (LogLevel.Debug, "DBUG"), (LogLevel.Information, "INFO"), (LogLevel.Warning, "WARN"), (LogLevel.Critical, "ERRO") })
            Assert.EndsWith($" [{label}]  m{nl}", Format(level, "m"));
        Assert.Equal(ex + nl, Format(LogLevel.Error, "", ex));
    }

    [Fact]
    public void MiningLogScopeAttachesItsPropertiesUntilDisposed()
    {
        var log = new Capture();
        var user = Guid.NewGuid();
        using (MiningLogScope.Begin(log, nonce: [0x0a, 0xff], pk: [1], pkHex: "ab", userId: "u", userIdGuid: user, epoch: 0, parentId: 0,
                   anchorTick: 0, treeJobId: Guid.NewGuid(), treeJobIdShort: "short", step: "s",
                   extra: new Dictionary<string, object> { ["Step"] = null, ["Extra"] = 1 }))
            log.LogInformation("inside");
        log.LogInformation("outside");

        Assert.Equal(new Dictionary<string, object>
        {
            ["LogChannel"] = "mining", ["ShareId"] = "0AFF", ["Pk"] = "AB", ["UserId"] = user, ["ParentId"] = 0UL,
            ["TreeJobId"] = "short", ["Step"] = "s", ["Extra"] = 1,
        }, Props(log.Entries[0].Scopes));
        Assert.Empty(log.Entries[1].Scopes);
    }

    [Fact]
    public void PayloadExtensionsLogInsideAPayloadScope()
    {
        var log = new Capture();
        var ex = new Exception("x");
        log.LogErrorWithPayload("raw", ex, "e {N}", 1);
        log.LogErrorWithPayload(new { A = 1 }, "e2");
        log.LogCriticalWithPayload("raw", "c");
        log.LogInformationWithPayload("raw", "i");
        log.LogWarningWithPayload(new { A = 1 }, "w");
        log.LogDebugWithPayload(2, "d");

        var json = "{\"A\":1}";
        Assert.Equal(new (LogLevel, string, object)[]
        {
            (LogLevel.Error, "e 1", "raw"), (LogLevel.Error, "e2", json), (LogLevel.Critical, "c", "raw"),
            (LogLevel.Information, "i", "\"raw\""), (LogLevel.Warning, "w", json), (LogLevel.Debug, "d", "2"),
        }, log.Entries.Select(e => (e.Level, e.Text, Props(e.Scopes)["Payload"])).ToArray());
        Assert.All(log.Entries, e => Assert.Single(e.Scopes));
        Assert.Same(ex, log.Entries[0].Ex);
    }
}
