using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using li.zalronex.lib.Model.Messages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

public sealed partial class LocalApiService
{
    private const int DefaultListenerPort = 5060;
    private int _listenerPort = DefaultListenerPort;

    /// <summary>false: no pool to work for; null: waiting for the mining client's trainer; true: ready.</summary>
    private bool? GetEnabledState()
    {
        if (string.IsNullOrWhiteSpace(_opts.PoolAddress))
            return false;
        return trainerService.HasTrainer ? true : null;
    }

    private int LoadListenerSettings() => _configuration.GetValue("LocalApi:Port", DefaultListenerPort);

    private void ApplyListenerSettings(int port) => _listenerPort = port;

    private int GetListenerPort() => _listenerPort;

    private void WriteLocalApiFile()
    {
        var file = _configuration["LocalApi:File"] ?? Path.Combine(AppContext.BaseDirectory, "localapi.json");
        var content = new Dictionary<string, string> { ["url"] = $"http://127.0.0.1:{GetListenerPort()}/" };
        File.WriteAllText(file, JsonSerializer.Serialize(content, AppJsonContext.Default.DictionaryStringString));
        logger.LogInformation("Local API file written to {File}", file);
    }

    private DownloadStatus GetDownloadStatus()
    {
        var task = _miningStatusMonitor.CurrentTask;
        return new DownloadStatus
        {
            CurrentEpoch = (uint)(task?.Epoch ?? 0),
            CurrentTick = (uint)_miningStatusMonitor.CurrentTick,
            TrainerFilename = string.Join(",", _serviceProvider.GetService(typeof(TrainerRegistry)) is TrainerRegistry registry ? registry.Types : []),
        };
    }

    private string? GetCurrentDigest()
    {
        var seed = _miningStatusMonitor.RandomSeed;
        return seed == null || ReferenceEquals(seed, li.zalronex.lib.model.Configuration.MiningRandomSeed.Empty) ? null : seed.Seed?.ToLowerInvariant();
    }

    private string? GetIdentity() => _miningStatusMonitor.CurrentTask?.Identity;

    private string GetStatus() => poolClient.IsAuthenticated ? "authenticated" : poolClient.IsConnected ? "connected" : "disconnected";

    private CacheEntryInfo? GetCachedAnchor() => _chainStore.Latest;

    private static Task WriteErrorAsync(HttpListenerContext ctx, int status, string message)
        => WriteJsonAsync(ctx, status, new Dictionary<string, string> { ["error"] = message }, AppJsonContext.Default.DictionaryStringString);

    private void RecordSubmission(List<ProcessorState> chains, TreeSubmitResponse response)
    {
        foreach (var result in response.Results.Where(r => r.Persisted && r.Index >= 0 && r.Index < chains.Count))
        {
            _chainStore.Record(new CacheEntryInfo
            {
                Tick = (uint)result.ChainAnchorTick,
                Digest = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(chains[result.Index].Wtri ?? string.Empty))).ToLowerInvariant(),
                Epoch = _miningStatusMonitor.CurrentTask?.Epoch ?? 0,
                Timestamp = DateTime.UtcNow,
            });
        }
    }
}
