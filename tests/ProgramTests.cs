using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using PoolStandIn;
using Xunit;

/// <summary>The client program started as a user starts it, against the pool stand-in, with its local API on a free port.</summary>
public sealed class RunningProgram : IAsyncLifetime
{
    private readonly StringBuilder _output = new();
    private readonly string _apiFile = Path.Combine(Path.GetTempPath(), $"localapi-{Guid.NewGuid():N}.json");

    public PoolServer Pool { get; } = new(FreePort(), "good", TimeSpan.FromSeconds(1), seedTicks: 1000);
    public Process Program { get; private set; } = null!;
    public HttpClient Api { get; } = new() { Timeout = TimeSpan.FromSeconds(30) };

    public string Output { get { lock (_output) return _output.ToString(); } }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public async Task InitializeAsync()
    {
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
        foreach (var arg in new[] { "part.dll", $"--CacheOptions:PoolAddress=ws://127.0.0.1:{Pool.Port}/", "--CacheOptions:AccessToken=good",
            $"--LocalApi:Port={FreePort()}", $"--LocalApi:File={_apiFile}", "--Logging:LogLevel:Default=Information" })
            start.ArgumentList.Add(arg);
        Program = Process.Start(start)!;
        Program.OutputDataReceived += (_, e) => { lock (_output) _output.AppendLine(e.Data); };
        Program.BeginOutputReadLine();
        for (var i = 0; i < 300 && !File.Exists(_apiFile); i++)
            await Task.Delay(100);
        await Task.Delay(200);
        Api.BaseAddress = new Uri(JsonDocument.Parse(File.ReadAllText(_apiFile)).RootElement.GetProperty("url").GetString()!);
    }

    public async Task<(HttpStatusCode Status, JsonElement Body)> Send(HttpMethod method, string path, string? body = null)
    {
        using var request = new HttpRequestMessage(method, path) { Content = body == null ? null : new StringContent(body) };
        using var response = await Api.SendAsync(request);
        return (response.StatusCode, JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement);
    }

    public async Task<bool> WaitForOutput(string text, TimeSpan timeout)
    {
        for (var waited = TimeSpan.Zero; waited < timeout; waited += TimeSpan.FromMilliseconds(200))
        {
            if (Output.Contains(text)) return true;
            await Task.Delay(200);
        }
        return Output.Contains(text);
    }

    /// <summary>Ctrl+C as a user stops the program.</summary>
    public bool Interrupt()
    {
        Process.Start("kill", ["-INT", Program.Id.ToString()])!.WaitForExit();
        return Program.WaitForExit(15000);
    }

    public Task DisposeAsync()
    {
        if (!Program.HasExited) Program.Kill(true);
        Pool.Dispose();
        File.Delete(_apiFile);
        return Task.CompletedTask;
    }
}

public class ProgramTests(RunningProgram program) : IClassFixture<RunningProgram>
{
    [Fact]
    public async Task StartsEveryPartAuthenticatesAndRunsTheSchedule()
    {
        Assert.True(await program.WaitForOutput("Authenticated at pool", TimeSpan.FromSeconds(10)));
        Assert.True(await program.WaitForOutput("Training schedule on", TimeSpan.FromSeconds(45)), program.Output);
        Assert.Contains("info", program.Output);
        Assert.Contains($"Random seed {program.Pool.Seed}", program.Output);
    }

    [Fact]
    public async Task ReleaseDownloadReportsEpochTickAndTrainer()
    {
        await program.WaitForOutput("Current tick", TimeSpan.FromSeconds(10));
        var (status, body) = await program.Send(HttpMethod.Get, "/release/download");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(program.Pool.Epoch, body.GetProperty("CurrentEpoch").GetInt32());
        Assert.InRange(body.GetProperty("CurrentTick").GetInt64(), 1001, program.Pool.Tick);
        Assert.Equal(new ClientTrainerSettings { Cpu = true, CpuVersion = "AVX2" }.CpuTrainerType.ToString(), body.GetProperty("TrainerFilename").GetString());
    }

    [Fact]
    public async Task AppReportsIdentityDigestAndStatus()
    {
        var (status, body) = await program.Send(HttpMethod.Get, "/app");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal("POOL" + program.Pool.Epoch, body.GetProperty("Identity").GetString());
        Assert.Equal(program.Pool.Seed.ToLowerInvariant(), body.GetProperty("Digest").GetString());
        Assert.Equal("authenticated", body.GetProperty("Status").GetString());
    }

    [Fact]
    public async Task TreeFinalRelaysTheFreshAnchor()
    {
        var (status, body) = await program.Send(HttpMethod.Get, "/tree/final");
        Assert.Equal(HttpStatusCode.OK, status);
        var tick = body.GetProperty("Tick").GetInt64();
        Assert.Equal(program.Pool.Digest(tick), body.GetProperty("Digest").GetString());
    }

    [Fact]
    public async Task TreeSubmitPersistsKnownAnchorsAndAnchorsListsThem()
    {
        var tick = program.Pool.Tick;
        var (status, body) = await program.Send(HttpMethod.Post, "/tree/submit",
            $$"""{"Chains":[{"ChainAnchorTick":{{tick}},"Wtri":"1,2,3"},{"ChainAnchorTick":1,"Wtri":"1"},{"ChainAnchorTick":{{tick}},"Wtri":"{{new string('9', 600)}}"}]}""");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal((1, 2), (body.GetProperty("OkCount").GetInt32(), body.GetProperty("RejectCount").GetInt32()));
        var results = body.GetProperty("Results");
        Assert.True(results[1].GetProperty("DigestMismatch").GetBoolean());
        Assert.True(results[2].GetProperty("PersistFailed").GetBoolean());

        await Task.Delay(2500);
        (status, body) = await program.Send(HttpMethod.Get, "/anchors");
        Assert.Equal(HttpStatusCode.OK, status);
        var anchors = body.GetProperty("Anchors").EnumerateArray().Select(a => a.GetProperty("Tick").GetInt64()).ToList();
        Assert.True(anchors.Count == 2 && anchors[0] > tick && anchors[1] == tick, string.Join(",", anchors));
    }

    [Fact]
    public async Task AddrAndTreeStateRelayThePoolAnswers()
    {
        var (status, body) = await program.Send(HttpMethod.Get, "/addr/ABCD");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(("ABCD", PoolServer.TargetScore, false), (body.GetProperty("Pubkey").GetString(), body.GetProperty("TargetScore").GetInt32(), body.GetProperty("Eligible").GetBoolean()));

        (status, body) = await program.Send(HttpMethod.Get, "/tree/state/job42");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal(("job42", "unknown"), (body.GetProperty("JobId").GetString(), body.GetProperty("State").GetString()));
    }

    [Theory]
    [InlineData("GET", "/nope", null, HttpStatusCode.NotFound)]
    [InlineData("POST", "/tree/submit", "{not json", HttpStatusCode.BadRequest)]
    [InlineData("POST", "/tree/submit", """{"Chains":[]}""", HttpStatusCode.BadRequest)]
    [InlineData("POST", "/tree/submit", "33 chains", HttpStatusCode.RequestEntityTooLarge)]
    [InlineData("POST", "/tree/submit", "too large", HttpStatusCode.RequestEntityTooLarge)]
    public async Task ErrorAnswers(string method, string path, string? body, HttpStatusCode expected)
    {
        body = body switch
        {
            "33 chains" => JsonSerializer.Serialize(new { Chains = Enumerable.Repeat(new { ChainAnchorTick = 1, Wtri = "1" }, 33) }),
            "too large" => JsonSerializer.Serialize(new { Chains = Enumerable.Repeat(new { ChainAnchorTick = 1, Wtri = new string('1', 20000) }, 32) }),
            _ => body,
        };
        var (status, answer) = await program.Send(new HttpMethod(method), path, body);
        Assert.Equal(expected, status);
        Assert.False(string.IsNullOrEmpty(answer.GetProperty("error").GetString()));
    }
}

public class PoolDownTests(RunningProgram program) : IClassFixture<RunningProgram>
{
    [Fact]
    public async Task AnswersServiceUnavailableOrTimeoutWhenThePoolIsGoneAndStopsOnCtrlC()
    {
        program.Pool.Dispose();
        await Task.Delay(1000);
        Assert.Equal("disconnected", (await program.Send(HttpMethod.Get, "/app")).Body.GetProperty("Status").GetString());
        var answers = await Task.WhenAll(
            program.Send(HttpMethod.Get, "/tree/final"),
            program.Send(HttpMethod.Get, "/addr/ABCD"),
            program.Send(HttpMethod.Get, "/tree/state/job42"),
            program.Send(HttpMethod.Post, "/tree/submit", """{"Chains":[{"ChainAnchorTick":1,"Wtri":"1"}]}"""));
        Assert.Equal([HttpStatusCode.ServiceUnavailable, HttpStatusCode.GatewayTimeout, HttpStatusCode.GatewayTimeout, HttpStatusCode.ServiceUnavailable],
            answers.Select(a => a.Status));

        Assert.True(program.Interrupt());
        Assert.Equal(0, program.Program.ExitCode);
    }
}
