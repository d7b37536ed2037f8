using System.Net;
using System.Text;
using System.Text.Json;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.Training;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public sealed partial class LocalApiService(
    ILogger<LocalApiService> logger,
    IOptions<CacheOptions> options,
    PoolClient poolClient,
    ChainStore chainStore,
    MiningStatusMonitor miningStatusMonitor,
    TrainerService trainerService,
    IConfiguration configuration,
    IServiceProvider sp)
    : BackgroundService
{
    private static readonly TimeSpan SubmitTimeout = TimeSpan.FromSeconds(30);

    private static readonly TimeSpan RelayTimeout = TimeSpan.FromSeconds(10);

    private static readonly TimeSpan ReadinessPollInterval = TimeSpan.FromSeconds(10);

    private const int TreeSubmitMaxChains = TreeSubmitLimits.MaxChainsPerRequest;

    private const int TreeSubmitMaxPerChainBytes = 512;

    private const int TreeSubmitMaxTotalBytes = TreeSubmitLimits.MaxWireBytes;

    private readonly CacheOptions _opts = options.Value;

    private readonly ChainStore _chainStore = chainStore;
    private readonly MiningStatusMonitor _miningStatusMonitor = miningStatusMonitor;
    private readonly IServiceProvider _serviceProvider = sp;

    private HttpListener? _listener;
    private int _stopping;

    private readonly IConfiguration _configuration = configuration;

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        var enabled = GetEnabledState();
        if (enabled == false)
        {
            logger.LogDebug("LocalApiService disabled: neither training mode nor mining client is running");
            return;
        }

        if (enabled is null)
        {
            logger.LogDebug("LocalApiService waiting for mining client to start");
            using var signal = new SemaphoreSlim(0, 1);

            void OnTrainerResponse(object? sender, TrainerResponse response)
            {
                try
                {
                    signal.Release();
                }
                catch (SemaphoreFullException)
                {
                }
            }

            trainerService.TrainerChanged += OnTrainerResponse;
            try
            {
                while (enabled is not true)
                {
                    try
                    {
                        await signal.WaitAsync(ReadinessPollInterval, stoppingToken);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }

                    if (stoppingToken.IsCancellationRequested) return;
                    enabled = GetEnabledState();
                    if (enabled == false) return;
                }
            }
            finally
            {
                trainerService.TrainerChanged -= OnTrainerResponse;
            }

            logger.LogDebug("LocalApiService ready");
        }

        try
        {
            ApplyListenerSettings(LoadListenerSettings());
            this._listener = new HttpListener();
            this._listener.Prefixes.Add($"http://127.0.0.1:{GetListenerPort()}/");
            this._listener.Start();
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "LocalApiService failed to start the listener");
            return;
        }

        logger.LogDebug("LocalApiService listening on 127.0.0.1:{Port}", GetListenerPort());
        if (_opts.PublishLocalApiFile)
        {
            WriteLocalApiFile();
        }

        while (!stoppingToken.IsCancellationRequested)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = await _listener.GetContextAsync().WaitAsync(stoppingToken);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                logger.LogDebug(ex, "GetContextAsync failed");
                continue;
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    await HandleAsync(ctx, stoppingToken);
                }
                catch (Exception ex)
                {
                    logger.LogDebug(ex, "HandleAsync failed");
                }
            }, stoppingToken);
        }

        try
        {
            this._listener?.Stop();
        }
        catch
        {
        }
    }

    private async Task HandleAsync(HttpListenerContext ctx, CancellationToken ct)
    {
        var path = ctx.Request.Url?.AbsolutePath?.TrimEnd('/') ?? string.Empty;
        var method = ctx.Request.HttpMethod;
        try
        {
            if (method == "GET" && path.Equals("/release/download", StringComparison.OrdinalIgnoreCase))
            {
                await WriteJsonAsync(ctx, 200, GetDownloadStatus(), AppJsonContext.Default.DownloadStatus);
                return;
            }
            if (method == "GET" && path.Equals("/app", StringComparison.OrdinalIgnoreCase))
            {
                var digest = GetCurrentDigest();
                await WriteJsonAsync(ctx, digest != null && digest.Length == 64 ? 200 : 503, new AccountRecord
                {
                    Identity = GetIdentity(),
                    Digest = digest,
                    Status = GetStatus(),
                }, AppJsonContext.Default.AccountRecord);
                return;
            }
            if (method == "GET" && path.Equals("/tree/final", StringComparison.OrdinalIgnoreCase))
            {
                var result = await poolClient.RequestFreshAnchorAsync(RelayTimeout);
                if (result is null || result.Digest.Length != 64)
                {
                    await WriteErrorAsync(ctx, 503, result is null ? "pool query returned no response" : "digest not yet available from Zalronex");
                    return;
                }

                await WriteJsonAsync(ctx, 200, result, AppJsonContext.Default.FreshAnchorResponse);
                return;
            }
            if (method == "GET" && path.Equals("/anchors", StringComparison.OrdinalIgnoreCase))
            {
                var anchors = new List<CacheEntryInfo>();
                var fresh = await poolClient.RequestFreshAnchorAsync(RelayTimeout);
                if (fresh?.Digest is { Length: 64 })
                {
                    anchors.Add(new CacheEntryInfo
                    {
                        Tick = fresh.Tick,
                        Digest = fresh.Digest,
                        Epoch = fresh.Epoch,
                        Timestamp = DateTime.UtcNow.AddSeconds(-fresh.AgeSeconds),
                    });
                }

                var tip = GetCachedAnchor();
                if (tip != null && !anchors.Any(a => a.Tick == tip.Tick))
                {
                    anchors.Add(tip);
                }

                await WriteJsonAsync(ctx, 200, new SyncBatch
                {
                    Epoch = fresh != null ? fresh.Epoch : tip?.Epoch ?? 0,
                    Anchors = anchors.OrderByDescending(a => a.Tick).ToList(),
                }, AppJsonContext.Default.SyncBatch);
                return;
            }
            if (method == "GET" && path.StartsWith("/addr/", StringComparison.OrdinalIgnoreCase))
            {
                var pubkey = path[6..];
                var info = await poolClient.RequestAddressInfoAsync(pubkey, RelayTimeout);
                if (info == null)
                {
                    await WriteErrorAsync(ctx, 504, "pool query returned no response");
                    return;
                }

                await WriteJsonAsync(ctx, 200, info, AppJsonContext.Default.AddressInfoResponse);
                return;
            }
            if (method == "POST" && path.Equals("/tree/submit", StringComparison.OrdinalIgnoreCase))
            {
                await SubmitRequestAsync(ctx, ct);
                return;
            }
            if (method == "GET" && path.StartsWith("/tree/state/", StringComparison.OrdinalIgnoreCase))
            {
                var jobId = path[12..];
                var status = await poolClient.GetTreeStatusAsync(jobId, RelayTimeout);
                if (status is null)
                {
                    await WriteErrorAsync(ctx, 504, "pool query returned no response");
                    return;
                }

                await WriteJsonAsync(ctx, 200, status, AppJsonContext.Default.TreeStatusResponse);
                return;
            }

            await WriteErrorAsync(ctx, 404, $"unknown route {method} {path}");
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "request {Method} {Path} failed", method, path);
            try
            {
                await WriteErrorAsync(ctx, 500, "Unhandled exception while processing request.");
            }
            catch
            {
            }
        }
    }

    private async Task SubmitRequestAsync(HttpListenerContext ctx, CancellationToken ct)
    {
        string bodyTextRaw;
        using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
        {
            bodyTextRaw = await reader.ReadToEndAsync(ct);
        }

        ItemListHolder? body;
        try
        {
            body = JsonSerializer.Deserialize(bodyTextRaw, AppJsonContext.Default.ItemListHolder);
        }
        catch (Exception jex)
        {
            await WriteErrorAsync(ctx, 400, $"JSON parse: {jex.Message}");
            return;
        }

        var chains = body?.Chains ?? new List<ProcessorState>();
        if (chains.Count == 0)
        {
            await WriteErrorAsync(ctx, 400, "empty chain list");
            return;
        }

        var request = new TreeSubmitRequest { Chains = chains.Select(c => new TreeChainSubmission
        {
            AnchorTick = c.ChainAnchorTick,
            Wtri = c.Wtri
        }).ToList() };
        if (!poolClient.IsConnected)
        {
            await WriteErrorAsync(ctx, 503, "Q-Tree confirm path not configured on this client (set UserTree.UsePerchClient when liApiKey/AppId are configured)");
            return;
        }
        if (chains.Count > TreeSubmitMaxChains)
        {
            await WriteErrorAsync(ctx, 413, $"{chains.Count} chains exceed maximum {TreeSubmitMaxChains} per request");
            return;
        }
        if (Encoding.UTF8.GetByteCount(bodyTextRaw) > TreeSubmitMaxTotalBytes)
        {
            await WriteErrorAsync(ctx, 413, $"total W_tri body size exceeds maximum (limit {TreeSubmitMaxPerChainBytes} bytes" + " per chain)");
            return;
        }

        var confirmOutcome = await poolClient.SubmitTreeAsync(request, SubmitTimeout);
        if (confirmOutcome is null)
        {
            await WriteErrorAsync(ctx, 504, "Q-Tree node unreachable");
            return;
        }

        try
        {
            RecordSubmission(chains, confirmOutcome);
        }
        catch (Exception ex)
        {
            logger.LogDebug(ex, "failed to record tree submission");
        }

        var results = confirmOutcome.Results.Select(r => new PeerInfo
        {
            ChainAnchorTick = r.ChainAnchorTick,
            DigestOk = r.DigestOk,
            Persisted = r.Persisted,
            DigestMismatch = r.DigestMismatch,
            PersistFailed = r.PersistFailed,
        }).ToList();
        await WriteJsonAsync(ctx, 200, new QuotaInfo
        {
            OkCount = results.Count(r => r.DigestOk && r.Persisted),
            RejectCount = results.Count(r => r.DigestMismatch || r.PersistFailed),
            Results = results,
        }, AppJsonContext.Default.QuotaInfo);
    }

    private static async Task WriteJsonAsync<T>(
        HttpListenerContext ctx,
        int status,
        T payload,
        System.Text.Json.Serialization.Metadata.JsonTypeInfo<T> typeInfo)
    {
        var json = JsonSerializer.Serialize(payload, typeInfo);
        var bytes = Encoding.UTF8.GetBytes(json);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        ctx.Response.ContentLength64 = bytes.Length;
        await ctx.Response.OutputStream.WriteAsync(bytes);
        ctx.Response.Close();
    }
}
