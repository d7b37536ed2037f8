using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using PoolStandIn;
using Xunit;

public class PoolClientTests
{
    private static (PoolClient Client, CancellationTokenSource Stop) Connect(int port, string token)
    {
        var options = Options.Create(new CacheOptions { PoolAddress = $"ws://127.0.0.1:{port}/", AccessToken = token });
        var stop = new CancellationTokenSource();
        var devices = new DeviceIdProvider(NullLogger<DeviceIdProvider>.Instance, options);
        return (new PoolClient(NullLogger<PoolClient>.Instance, options, stop, devices), stop);
    }

    [Fact]
    public async Task ConnectsAuthenticatesAndReceivesTheSeed()
    {
        using var pool = new PoolServer(19000 + Environment.ProcessId % 1000, "good", TimeSpan.FromSeconds(1));
        var (client, stop) = Connect(pool.Port, "good");
        var seed = new TaskCompletionSource<MiningRandomSeed>();
        client.RandomSeedReceived += (_, s) => seed.TrySetResult(s);

        var received = await seed.Task.WaitAsync(TimeSpan.FromSeconds(15));

        Assert.True(client.IsAuthenticated);
        Assert.Equal(pool.Seed, received.Seed);
        stop.Cancel();
    }

    [Fact]
    public async Task WrongTokenIsRefused()
    {
        using var pool = new PoolServer(19500 + Environment.ProcessId % 400, "good", TimeSpan.FromSeconds(1));
        var (client, stop) = Connect(pool.Port, "bad");
        var answer = new TaskCompletionSource<AuthenticateResponse>();
        client.AuthenticationReceived += (_, a) => answer.TrySetResult(a);

        Assert.False((await answer.Task.WaitAsync(TimeSpan.FromSeconds(15))).Success);
        Assert.False(client.IsAuthenticated);
        stop.Cancel();
    }
}
