/*
 * Keeps the latest trainer response for each trainer type and passes each accepted one, with
 * TrainerChanged, to b.gi. Responses arrive through the pool client's TrainerResponseReceived
 * event, and the constructor starts a timer and a background worker loop. In custom-runner mode a
 * response is stored exactly as received. Otherwise a response whose hash matches the stored hash
 * is dropped, and a URL payload is rewritten, downloaded and possibly decompressed before it is
 * stored.
 */
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.Training;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection.Metadata;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public sealed partial class TrainerService
{
    ILogger _logger;
    List<TrainerType> _trainerTypes = [];
    ConcurrentDictionary<TrainerType, TrainerResponse> _localTrainerResponse = [];
    /// <summary>
    /// Holds the last accepted hash for each type. It is written only after a response is stored,
    /// so after a failed download the old hash stays and the same response is tried again when it
    /// next arrives.
    /// </summary>
    ConcurrentDictionary<TrainerType, byte[]> _localTrainerResponse_Hash = [];
    System.Timers.Timer _workerRequestTimer;
    CacheOptions _applicationOptions;
    DateTime _downloadAllowed = DateTime.MinValue;
    ConcurrentDictionary<TrainerType, DateTime> _downloadNotAllowed = [];
    PoolClient _poolClient;
    public event EventHandler<TrainerResponse>? TrainerChanged;
    public TrainerService(ILogger<TrainerService> logger, IOptions<CacheOptions> options, CancellationTokenSource cancellationTokenSource, DeviceIdProvider deviceIdProvider, PoolClient poolClient)
    {
        _logger = logger;
        _applicationOptions = options.Value;
        _poolClient = poolClient;

        // The option is in seconds and Timer takes milliseconds, so a setting of 30 becomes 30000
        // ms.
        _workerRequestTimer = new(_applicationOptions.WorkerUpdateRequestInterval * 1000);
        _workerRequestTimer.Elapsed += UpdateRequest;
        _workerRequestTimer.Start();
        Task.Run(RunWorkerLoop);
        _poolClient.TrainerResponseReceived += SetTrainerResponse;


        cancellationTokenSource.Token.Register(OnCancellationRequested);
    }
    private async void UpdateRequest(object? sender, TrainerResponse? update)
    {
        // Requests go out only when a type list exists and custom-runner mode is off, and the
        // parameterless overload does the work.
        if (_trainerTypes != null && !_applicationOptions.Trainer.CustomRunner)
        {
            _logger.LogDebug("Update Request received");
            UpdateRequest();
        }
    }
    private async void SetTrainerResponse(object? sender, TrainerResponse? update)
    {
        // Custom-runner mode skips the hash check, the URL handling and the retry delay. A null
        // update is only logged.
        if (_applicationOptions.Trainer.CustomRunner)
        {
            if (update != null) 
            {
                if(_localTrainerResponse.ContainsKey(update.TrainerType))
                {
                    _localTrainerResponse[update.TrainerType] = update;
                }
                else
                {
                    _localTrainerResponse.TryAdd(update.TrainerType, update);
                }
                if (TrainerChanged != null)
                {
                    b.gi(TrainerChanged, this, update, _logger);
                }
            }
            _logger.LogDebug("Received trainer response..");
            return;
        }
        // A response is skipped only when both hashes exist and are equal byte for byte. A
        // response without a hash, or the first one for its type, always continues.
        if (update?.Hash != null && _localTrainerResponse_Hash.ContainsKey(update.TrainerType) && _localTrainerResponse_Hash[update.TrainerType].SequenceEqual(update.Hash))
        {
            _logger.LogDebug("Hash did not change. Won't process the new trainer response..");
            return;
        }
        if(update?.IsUrl == true)
        {
            try
            {
                // For URL responses, Data carries the URL as UTF-8 text. The "http" prefix check
                // also accepts https.
                string url = Encoding.UTF8.GetString(update.Data);
                if (string.IsNullOrEmpty(url) || !url.StartsWith("http"))
                {
                    _logger.LogError("Invalid url received. Skipping download..");
                    update = null;
                }
                else
                {
                    if (_applicationOptions.Trainer.DownloadUrlRewrites != null)
                    {
                        _logger.LogDebug("Downloading trainer model from url...");
                        foreach (var rewrite in _applicationOptions.Trainer.DownloadUrlRewrites)
                        {
                            // Each rewrite is a regex applied to the result of the one before it,
                            // in dictionary enumeration order, so a later pattern can match text
                            // that an earlier rewrite produced.
                            url = Regex.Replace(url, rewrite.Key, rewrite.Value);
                        }
                    }
                    _logger.LogTrace("Url: " + url);
                    using HttpClient client = new HttpClient();
                    var data = await client.GetByteArrayAsync(url);
                    _logger.LogDebug($"Downloaded trainer model for {update.TrainerType} trainer...");
                    if (data != null)
                    {
                        // The downloaded bytes replace the URL in Data and are decompressed first
                        // when IsCompressed is set.
                        update.Data = update.IsCompressed ? Decompress(data) : data;
                    }
                    else
                    {
                        _logger.LogError("Downloading trainer model failed...");
                        update = null;
                    }
                }
            }
            catch (Exception _ex)
            {
                // Any failure in the URL decoding, the rewriting, the download or the
                // decompression leads to the null path below and does not escape the async void
                // handler.
                _logger.LogError(_ex, "Failed downloading trainer model: " + _ex.Message);
                update = null;
            }
        }
        if (update == null)
        {
            // A rejected or failed response holds this handler invocation for one minute before it
            // returns. An unchanged hash returns at once.
            await Task.Delay(60 * 1000);
            return;
        }
        _logger.LogDebug($"updating local trainer response for {update.TrainerType}");
        if (_localTrainerResponse.ContainsKey(update.TrainerType))
        {
            _localTrainerResponse[update.TrainerType] = update;
        }
        else
        {
            _localTrainerResponse.TryAdd(update.TrainerType, update);
        }
        _localTrainerResponse_Hash[update.TrainerType] = update.Hash;
        if(TrainerChanged != null)
        {
            b.gi(TrainerChanged, this, update, _logger);
        }
    }
}
