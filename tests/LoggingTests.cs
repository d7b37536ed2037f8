using System.Collections.Concurrent;
using li.zalronex.common.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using SeqStandIn;
using Xunit;

public class LoggingTests
{
    [Fact]
    public void LogInformationToServerReachesTheSeqServer()
    {
        using var seq = new SeqServer(18000 + Environment.ProcessId % 1000);
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Seq:ServerUrl"] = seq.Url,
            ["Seq:ApiKey"] = "test-key",
        }).Build();

        NullLogger<LoggingTests>.Instance.LogInformationToServer(config, "solution {Nonce} sent", 42);

        Assert.True(seq.Received.TryTake(out var received, TimeSpan.FromSeconds(10)));
        Assert.Equal("test-key", received.ApiKey);
        Assert.Contains("42", received.Body);
    }
}
