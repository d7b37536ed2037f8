// Stand-in for the mining pool server (a host program that cannot be had here), for local runs and tests.
// It speaks the client's JSON-over-WebSocket messages on loopback and keeps its own small state:
// epoch, tick and seed, the solutions and tree jobs submitted to it, the trainers it hands out.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using li.zalronex.lib.Helper;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.Training;

namespace PoolStandIn;

public sealed class PoolServer : IDisposable
{
    public const int MaxWtriBytes = 512;
    public const int TargetScore = 100;
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly HttpListener _listener = new();
    private readonly CancellationTokenSource _stop = new();
    private readonly ConcurrentDictionary<WebSocket, SemaphoreSlim> _clients = new();
    private readonly ConcurrentDictionary<long, (string Digest, DateTime Time)> _ticks = new();
    private readonly ConcurrentDictionary<string, int> _bestScores = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, byte> _nonces = new();
    private readonly ConcurrentDictionary<string, (int NodeCount, DateTime Created)> _jobs = new();
    private readonly string _token;
    private readonly string _trainerDelivery;
    private readonly int _seedTicks;
    private readonly Timer _tickTimer;
    private int _trainerResponses;
    private long _tick = 1000;
    private string _seed = NewSeed();
    private int _trainerVersion = 1;

    public PoolServer(int port, string token, TimeSpan tickPeriod, int seedTicks = 12, string trainerDelivery = "alternate")
    {
        Port = port;
        _token = token;
        _seedTicks = seedTicks;
        _trainerDelivery = trainerDelivery;
        Epoch = 1;
        _ticks[_tick] = (Digest(_tick), DateTime.UtcNow);
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        _listener.Start();
        _ = AcceptLoop();
        _tickTimer = new Timer(_ => NextTick(), null, tickPeriod, tickPeriod);
    }

    public int Port { get; }
    public int Epoch { get; }
    public long Tick => Interlocked.Read(ref _tick);
    public string Seed => _seed;

    public string Digest(long tick) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes($"{Epoch}|{tick}|{_seed}"))).ToLowerInvariant();

    private static string NewSeed() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

    private void NextTick()
    {
        var tick = Interlocked.Increment(ref _tick);
        if (tick % _seedTicks == 0)
        {
            Broadcast(new MiningSeedFlushHint { Tick = tick });
            _seed = NewSeed();
            _trainerVersion++;
            Broadcast(new MiningRandomSeed { Seed = _seed, Epoch = Epoch });
        }
        _ticks[tick] = (Digest(tick), DateTime.UtcNow);
        Broadcast(new MiningCurrentTick { Tick = tick });
    }

    private void Broadcast(object message)
    {
        foreach (var client in _clients.Keys)
            _ = Send(client, message);
    }

    private async Task AcceptLoop()
    {
        while (!_stop.IsCancellationRequested)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }
            _ = Task.Run(() => ctx.Request.IsWebSocketRequest ? Serve(ctx) : ServeTrainerFile(ctx));
        }
    }

    private async Task ServeTrainerFile(HttpListenerContext ctx)
    {
        var name = ctx.Request.Url!.AbsolutePath.TrimStart('/');
        if (!name.StartsWith("trainer/") || !name.EndsWith(".gz") || !Enum.TryParse<TrainerType>(name[8..^3], out var type))
        {
            ctx.Response.StatusCode = 404;
            ctx.Response.Close();
            return;
        }
        ctx.Response.ContentType = "application/gzip";
        await ctx.Response.OutputStream.WriteAsync(ZipHelper.CompressToGzip(TrainerText(type)));
        ctx.Response.Close();
    }

    private string TrainerText(TrainerType type) => $"trainer {type} version {_trainerVersion}";

    private async Task Serve(HttpListenerContext ctx)
    {
        var socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
        var authenticated = false;
        var buffer = new byte[65536];
        var text = new StringBuilder();
        try
        {
            while (socket.State == WebSocketState.Open && !_stop.IsCancellationRequested)
            {
                var result = await socket.ReceiveAsync(buffer, _stop.Token);
                if (result.MessageType == WebSocketMessageType.Close)
                    break;
                text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                if (!result.EndOfMessage)
                    continue;
                var message = text.ToString();
                text.Clear();
                var type = (MessageType)JsonDocument.Parse(message).RootElement.GetProperty(nameof(IBaseMessage.MessageType)).GetInt32();
                Console.WriteLine($"<- {type}");
                if (type == MessageType.AuthenticateRequest)
                {
                    authenticated = Read<AuthenticateRequest>(message).Token == _token;
                    await Send(socket, new AuthenticateResponse(authenticated, authenticated ? Guid.NewGuid() : Guid.Empty, authenticated ? "welcome" : "invalid token"));
                    if (authenticated && _clients.TryAdd(socket, new SemaphoreSlim(1, 1)))
                    {
                        await Send(socket, new MiningRandomSeed { Seed = _seed, Epoch = Epoch });
                        await Send(socket, new MiningCurrentTick { Tick = Tick });
                        await Send(socket, CurrentTask());
                    }
                }
                else if (authenticated)
                {
                    var answer = Answer(type, message);
                    if (answer != null)
                        await Send(socket, answer);
                }
            }
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException)
        {
        }
        finally
        {
            _clients.TryRemove(socket, out _);
            socket.Abort();
        }
    }

    private TaskResponse CurrentTask() => new()
    {
        Epoch = Epoch,
        Identity = "POOL" + Epoch,
        PublicKey = SHA256.HashData(Encoding.UTF8.GetBytes(_seed)),
        RandomMiningSeed = _seed,
    };

    private object? Answer(MessageType type, string message)
    {
        switch (type)
        {
            case MessageType.TaskRequest:
                return CurrentTask();
            case MessageType.WorkerRequest:
                foreach (var trainerType in Read<WorkerRequest>(message).TrainerTypes.Keys)
                    return Trainer(trainerType);
                return null;
            case MessageType.SolutionSubmitRequest:
                return CheckSolution(Read<SubmitSolutionRequest>(message));
            case MessageType.FreshAnchorRequest:
                var tick = Tick;
                var anchor = _ticks[tick];
                return new FreshAnchorResponse { Epoch = Epoch, Tick = (uint)tick, Digest = anchor.Digest, AgeSeconds = (int)(DateTime.UtcNow - anchor.Time).TotalSeconds, Registered = true };
            case MessageType.AddressInfoRequest:
                var pubkey = Read<AddressInfoRequest>(message).Pubkey;
                int? best = _bestScores.TryGetValue(pubkey, out var score) ? score : null;
                return new AddressInfoResponse { Pubkey = pubkey, BestScore = best, OnChainScore = best, TargetScore = TargetScore, TargetReached = best >= TargetScore, Eligible = best != null };
            case MessageType.TreeSubmitRequest:
                return SubmitTree(Read<TreeSubmitRequest>(message));
            case MessageType.TreeStatusRequest:
                return TreeStatus(Read<TreeStatusRequest>(message).JobId);
            default:
                return null;
        }
    }

    private TrainerResponse Trainer(TrainerType type)
    {
        var data = Encoding.UTF8.GetBytes(TrainerText(type));
        var byUrl = _trainerDelivery == "url" || (_trainerDelivery == "alternate" && Interlocked.Increment(ref _trainerResponses) % 2 == 0);
        return new TrainerResponse
        {
            TrainerType = type,
            Hash = SHA256.HashData(data),
            IsUrl = byUrl,
            IsCompressed = byUrl,
            Data = byUrl ? Encoding.UTF8.GetBytes($"http://127.0.0.1:{Port}/trainer/{type}.gz") : data,
        };
    }

    private SolutionSubmitRejected? CheckSolution(SubmitSolutionRequest request)
    {
        string? reason = null;
        if (request.Epoch != Epoch)
            reason = $"epoch {request.Epoch} is not the current epoch {Epoch}";
        else if (request.Solution is not { Length: > 0 } || request.PublicKey is not { Length: > 0 })
            reason = "solution or public key missing";
        else if (!Convert.ToHexString(request.RandomMiningSeed ?? []).Equals(_seed, StringComparison.OrdinalIgnoreCase))
            reason = "random mining seed is not the current seed";
        else if (!_nonces.TryAdd(Convert.ToHexString(request.PublicKey) + Convert.ToHexString(request.Solution), 0))
            reason = "duplicate solution";
        if (reason != null)
            return new SolutionSubmitRejected { Epoch = request.Epoch, Reason = reason, Nonce = request.Solution ?? [] };
        _bestScores.AddOrUpdate(Convert.ToHexString(request.PublicKey), request.Score ?? 0, (_, best) => Math.Max(best, request.Score ?? 0));
        return null;
    }

    private TreeSubmitResponse SubmitTree(TreeSubmitRequest request)
    {
        var response = new TreeSubmitResponse();
        for (var i = 0; i < request.Chains.Count; i++)
        {
            var chain = request.Chains[i];
            var known = _ticks.TryGetValue(chain.AnchorTick, out var anchor);
            var digestOk = known && (string.IsNullOrEmpty(chain.AnchorTickDigest) || chain.AnchorTickDigest.Equals(anchor.Digest, StringComparison.OrdinalIgnoreCase));
            var persisted = digestOk && chain.Wtri.Length > 0 && Encoding.UTF8.GetByteCount(chain.Wtri) <= MaxWtriBytes;
            string? jobId = null;
            if (persisted)
            {
                jobId = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
                _jobs[jobId] = (chain.Wtri.Split(',', StringSplitOptions.RemoveEmptyEntries).Length, DateTime.UtcNow);
                Console.WriteLine($"tree job {jobId}: anchor tick {chain.AnchorTick}, {_jobs[jobId].NodeCount} nodes");
            }
            response.Results.Add(new TreeSubmitResult
            {
                Index = i,
                Accepted = persisted,
                Message = !known ? "unknown anchor tick" : !digestOk ? "anchor digest mismatch" : persisted ? "persisted" : "W_tri empty or too large",
                JobId = jobId,
                ChainAnchorTick = chain.AnchorTick,
                DigestOk = digestOk,
                DigestMismatch = !digestOk,
                Persisted = persisted,
                PersistFailed = digestOk && !persisted,
            });
        }
        return response;
    }

    private TreeStatusResponse TreeStatus(string jobId)
    {
        if (!_jobs.TryGetValue(jobId, out var job))
            return new TreeStatusResponse { JobId = jobId, State = "unknown", Message = "no such job" };
        var index = Math.Min(job.NodeCount, (int)(DateTime.UtcNow - job.Created).TotalSeconds);
        return new TreeStatusResponse { JobId = jobId, State = index >= job.NodeCount ? "done" : "building", CurrentIndex = index, NodeCount = job.NodeCount };
    }

    private async Task Send(WebSocket socket, object message)
    {
        var gate = _clients.GetValueOrDefault(socket);
        if (gate != null) await gate.WaitAsync();
        try
        {
            await socket.SendAsync(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message, message.GetType())), WebSocketMessageType.Text, true, CancellationToken.None);
            Console.WriteLine($"-> {((IBaseMessage)message).MessageType}");
        }
        catch (Exception e) when (e is WebSocketException or ObjectDisposedException)
        {
        }
        finally
        {
            gate?.Release();
        }
    }

    private static T Read<T>(string message) => JsonSerializer.Deserialize<T>(message, JsonOptions)!;

    public void Dispose()
    {
        _stop.Cancel();
        _tickTimer.Dispose();
        foreach (var client in _clients.Keys)
            client.Abort();
        _listener.Close();
    }
}
