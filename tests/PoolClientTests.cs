using System.Security.Cryptography;
using System.Text;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Training;
using li.zalronex.lib.Training;
using li.zalronex.lib.model.Configuration;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using PoolStandIn;
using Xunit;

public class PoolClientTests
{
    private static (PoolClient Client, CancellationTokenSource Stop) Connect(int port, string token, CacheOptions? settings = null)
    {
        var options = Options.Create(settings ?? new CacheOptions());
        options.Value.PoolAddress = $"ws://127.0.0.1:{port}/";
        options.Value.AccessToken = token;
        var stop = new CancellationTokenSource();
        var devices = new DeviceIdProvider(NullLogger<DeviceIdProvider>.Instance, options);
        return (new PoolClient(NullLogger<PoolClient>.Instance, options, stop, devices), stop);
    }

    [Fact]
    public async Task ConnectsAuthenticatesAndReceivesTheSeed()
    {
        using var pool = new PoolServer(RunningProgram.FreePort(), "good", TimeSpan.FromSeconds(1));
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
        using var pool = new PoolServer(RunningProgram.FreePort(), "good", TimeSpan.FromSeconds(1));
        var (client, stop) = Connect(pool.Port, "bad");
        var answer = new TaskCompletionSource<AuthenticateResponse>();
        client.AuthenticationReceived += (_, a) => answer.TrySetResult(a);

        Assert.False((await answer.Task.WaitAsync(TimeSpan.FromSeconds(15))).Success);
        Assert.False(client.IsAuthenticated);
        stop.Cancel();
    }

    [Fact]
    public async Task SubmittedSolutionIsScoredAndAWrongEpochIsRejected()
    {
        using var pool = new PoolServer(RunningProgram.FreePort(), "good", TimeSpan.FromSeconds(30));
        var (client, stop) = Connect(pool.Port, "good");
        var seed = new TaskCompletionSource();
        client.RandomSeedReceived += (_, _) => seed.TrySetResult();
        var rejected = new TaskCompletionSource<SolutionSubmitRejected>();
        client.SolutionRejected += (_, r) => rejected.TrySetResult(r);
        await seed.Task.WaitAsync(TimeSpan.FromSeconds(15));
        var publicKey = RandomNumberGenerator.GetBytes(32);
        byte[] solution = [.. RandomNumberGenerator.GetBytes(32), .. publicKey, .. Convert.FromHexString(pool.Seed)];

        await client.SubmitSolution(new LocalSolutionItem(solution, pool.Epoch) { Score = 150 });
        var info = await client.RequestAddressInfoAsync(Convert.ToHexString(publicKey), TimeSpan.FromSeconds(10));
        Assert.Equal((150, true), (info!.BestScore, info.TargetReached));

        await client.SubmitSolution(new LocalSolutionItem(solution, pool.Epoch + 1));
        Assert.Contains("epoch", (await rejected.Task.WaitAsync(TimeSpan.FromSeconds(10))).Reason);
        stop.Cancel();
    }

    [Theory]
    [InlineData("inline")]
    [InlineData("url")]
    public async Task TrainerIsTakenOnceWhileItsHashStaysTheSame(string delivery)
    {
        using var pool = new PoolServer(RunningProgram.FreePort(), "good", TimeSpan.FromSeconds(30), trainerDelivery: delivery);
        var settings = new CacheOptions { WorkerUpdateRequestInterval = 1, Trainer = { Cpu = true, CpuVersion = "AVX2" } };
        var (client, stop) = Connect(pool.Port, "good", settings);
        var trainers = new TrainerService(NullLogger<TrainerService>.Instance, Options.Create(settings), stop,
            new DeviceIdProvider(NullLogger<DeviceIdProvider>.Instance, Options.Create(settings)), client);
        var changes = new List<TrainerResponse>();
        trainers.TrainerChanged += (_, t) => { lock (changes) changes.Add(t); };

        await Task.Delay(TimeSpan.FromSeconds(5));

        var type = settings.Trainer.CpuTrainerType;
        var change = Assert.Single(changes);
        Assert.Equal(type, change.TrainerType);
        Assert.Equal($"trainer {type} version 1", Encoding.UTF8.GetString(change.Data));
        Assert.True(trainers.HasTrainer);
        stop.Cancel();
    }

    [Fact]
    public async Task ReconnectsAndAuthenticatesAgainWhenThePoolComesBack()
    {
        var port = RunningProgram.FreePort();
        var pool = new PoolServer(port, "good", TimeSpan.FromSeconds(30));
        var (client, stop) = Connect(pool.Port, "good");
        var seeds = new System.Collections.Concurrent.BlockingCollection<string>();
        client.RandomSeedReceived += (_, s) => seeds.Add(s.Seed);
        Assert.True(seeds.TryTake(out var first, TimeSpan.FromSeconds(15)));

        pool.Dispose();
        while (client.IsConnected) await Task.Delay(20);
        var queued = Enumerable.Range(1, 3).Select(i => client.RequestAddressInfoAsync(new string((char)('a' + i), 60), TimeSpan.FromSeconds(30))).ToList();
        client.RequestTask();
        using var restarted = new PoolServer(port, "good", TimeSpan.FromSeconds(30));
        while (!client.IsConnected) await Task.Delay(20);

        Assert.True(seeds.TryTake(out var second, TimeSpan.FromSeconds(3)));
        Assert.Equal((pool.Seed, restarted.Seed), (first, second));
        Assert.True(client.IsAuthenticated);
        Assert.All(await Task.WhenAll(queued), Assert.NotNull);
        stop.Cancel();
    }
}
