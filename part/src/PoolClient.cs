/*
 * Keeps a WebSocket connection to the configured pool address and exchanges messages over it.
 * ConnectLoop reconnects after each failure, starts a sending loop per connection, then runs
 * ReceiveLoop alongside TryAuthenticate. Outgoing messages go through `_sendQueue`, and
 * `_sendSignal` wakes SendLoop to drain it; until `_isAuthenticated` is set, only
 * AuthenticateRequest items are sent. Request/response calls store a TaskCompletionSource in a
 * field or dictionary before sending, so an incoming response can complete it, and then wait for
 * it with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Training;
using li.zalronex.lib.Training;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public sealed partial class PoolClient : IDisposable
{
    private volatile bool _isConnected;
    private volatile bool _isAuthenticated;
    private ClientWebSocket? _webSocket;
    /// <summary>
    /// Items stay here while the client is unauthenticated or the socket is closed. Items that are
    /// put back go to the tail, so their order relative to other queued items can change.
    /// </summary>
    private readonly ConcurrentQueue<object> _sendQueue = new();
    /// <summary>
    /// Starts at zero, so SendLoop sleeps until a release signals work; SendLoop also releases it
    /// itself after putting items back.
    /// </summary>
    private readonly SemaphoreSlim _sendSignal = new(0);
    /// <summary>
    /// Stops two SendAsync calls on the socket from overlapping.
    /// </summary>
    private readonly SemaphoreSlim _webSocketSendLock = new(1, 1);
    private readonly ILogger _logger;
    private readonly CacheOptions _options;
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly Task _connectionLoop;
    /// <summary>
    /// Counts consecutive passes that found the socket not open, and only sets how loudly the
    /// backoff is logged.
    /// </summary>
    private int _socketNotOpenCount;
    private Task? _updateDownloadTask;
    private readonly SemaphoreSlim _submitResponseLock = new(1, 1);
    /// <summary>
    /// Holds at most one waiter, which is why SubmitTreeAsync serialises callers with
    /// `_submitResponseLock`.
    /// </summary>
    private TaskCompletionSource<TreeSubmitResponse>? _treeSubmitWaiter;
    private readonly SemaphoreSlim _anchorResponseLock = new(1, 1);
    private TaskCompletionSource<FreshAnchorResponse>? _freshAnchorWaiter;
    /// <summary>
    /// Keys are compared case-insensitively, so job ids that differ only in case share one waiter
    /// and one outgoing request.
    /// </summary>
    private readonly ConcurrentDictionary<string, TaskCompletionSource<TreeStatusResponse>> _treeStatusWaiters
        = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, TaskCompletionSource<AddressInfoResponse>> _addressInfoWaiters
        = new(StringComparer.OrdinalIgnoreCase);
    private readonly DeviceIdProvider _deviceIdProvider;

    public event EventHandler<MiningRandomSeed>? RandomSeedReceived;
    public event EventHandler<MiningSeedFlushHint>? SeedFlushHintReceived;
    public event EventHandler<MiningCurrentTick>? CurrentTickReceived;
    public event EventHandler<AuthenticateResponse>? AuthenticationReceived;
    public event EventHandler<TrainerResponse>? TrainerResponseReceived;
    public event EventHandler<TaskResponse>? TaskReceived;
    public event EventHandler<ClientVersionCheckResponse>? VersionCheckReceived;
    public event EventHandler<AntColonyMiningInfoUpdate>? MiningInfoUpdated;
    public event EventHandler<AntColonyMinerConfigUpdate>? MinerConfigUpdated;
    public event EventHandler<AntColonyParentResponse>? ParentResponseReceived;
    public event EventHandler<AntColonyParentAssignment>? ParentAssignmentReceived;
    public event EventHandler<SolutionSubmitRejected>? SolutionRejected;

    public PoolClient(ILogger<PoolClient> logger,
        IOptions<CacheOptions> options,
        CancellationTokenSource cancellationTokenSource,
        DeviceIdProvider deviceIdProvider)
    {
        _cancellationTokenSource = cancellationTokenSource;
        _logger = logger;
        _options = options.Value;
        _deviceIdProvider = deviceIdProvider;
        // The connection loop starts on the thread pool as soon as the object is built, so
        // construction begins connecting.
        _connectionLoop = Task.Run(RunConnectionLoop);
    }


    public void Dispose()
    {
        // Cancels the injected token source, which is shared with the caller and with the loops
        // started here, so it stops all of them.
        try { _cancellationTokenSource.Cancel(); } catch { /* no-op */ }
        try { _webSocket?.Abort(); } catch { /* no-op */ }
        try { _webSocket?.Dispose(); } catch { /* no-op */ }
        _sendSignal.Dispose();
        _webSocketSendLock.Dispose();
    }


    /// <summary>
    /// Each wake-up drains the queue until it is empty or a backoff path puts an item back,
    /// re-releases the signal and breaks to wait again.
    /// </summary>
    async Task SendLoop(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                await _sendSignal.WaitAsync(token).ConfigureAwait(false);

                var skipped = 0;
                while (_sendQueue.TryDequeue(out var item))
                {
                    // Example with three queued non-auth items: A is put back and skipped becomes
                    // 1 (1<3, continue), B makes 2, C makes 3. Since 3 is not less than 3, the
                    // loop waits 50 ms, re-signals and breaks.
                    if (!_isAuthenticated && item is not AuthenticateRequest)
                    {
                        _logger.LogDebug("Skip sending; message {MessageType} (not authenticated)", (item as IBaseMessage)?.MessageType.ToString() ?? item.GetType().Name);
                        _sendQueue.Enqueue(item);
                        // Go once round the queue, so that an AuthenticateRequest queued behind skipped items goes out at once.
                        if (++skipped < _sendQueue.Count)
                            continue;
                        // Backoff to avoid a tight loop when items keep cycling due to connection state changes,
                        // then poll again for the items put back.
                        await Task.Delay(50, token).ConfigureAwait(false);
                        _sendSignal.Release();
                        break;
                    }

                    // Normal backoff when the WebSocket is not open.
                    var ws = _webSocket;
                    // The field is read once into `ws`, so a reconnect that swaps `_webSocket`
                    // cannot change the socket used for this send.
                    if (ws is not { State: WebSocketState.Open })
                    {
                        _socketNotOpenCount++;
                        // Log level rises with the count: passes 3–5 log at debug, and from the
                        // sixth pass on each one logs a warning.
                        if (_socketNotOpenCount > 5)
                            _logger.LogWarning("Pool not responding — backing off to 500ms delay");
                        else if (_socketNotOpenCount > 2)
                            _logger.LogDebug("WebSocket not open, backing off (attempt {Count})", _socketNotOpenCount);
                        _sendQueue.Enqueue(item);
                        await Task.Delay(500, token).ConfigureAwait(false);
                        _sendSignal.Release();
                        break;
                    }

                    // Reached only once the socket is open, so the count starts again after any
                    // outage.
                    _socketNotOpenCount = 0; // reset on successful send path
                    var payload = GetJsonMessage(item);
                    // The authentication payload carries the access token, so only its type name
                    // is traced.
                    _logger.LogTrace("Sending {Payload}", item is AuthenticateRequest ? nameof(AuthenticateRequest) : payload);
                    var data = Encoding.UTF8.GetBytes(payload);
                    await _webSocketSendLock.WaitAsync(token).ConfigureAwait(false);
                    try
                    {
                        await ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, token).ConfigureAwait(false);
                    }
                    catch
                    {
                        // Not sent: put it back, to go out after the next connection.
                        _sendQueue.Enqueue(item);
                        // After putting the item back and re-signalling, the rethrow reaches the
                        // outer handler, which logs it and goes back to waiting on the signal.
                        _sendSignal.Release();
                        throw;
                    }
                    finally
                    {
                        _webSocketSendLock.Release();
                    }
                    _logger.LogTrace("Message sent");
                } // Inner polling loop
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends the loop. An item put back by the send failure path stays
                // queued.
                break;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception in SendLoop, polling again");
            }
        }
    }

    private async Task ConnectLoop(CancellationToken shutdown)
    {
        _logger.LogInformation("Connecting to {poolAddress}", _options.PoolAddress);

        while (!shutdown.IsCancellationRequested)
        {
            Uri uri;
            try
            {
                // The pool address is parsed again on every pass. A malformed address cancels the
                // shared token source and stops everything rather than retrying.
                uri = new Uri(_options.PoolAddress);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Could not create Uri for pool address {PoolAddress}", _options.PoolAddress);
                _cancellationTokenSource.Cancel();
                throw;
            }

            // The flags are cleared before the old socket is torn down, so SendLoop holds items
            // back during the reconnect.
            _isConnected = false;
            _isAuthenticated = false;
            try
            {
                _webSocket?.Abort();
                _webSocket?.Dispose();
                _webSocket = new ClientWebSocket();
                _webSocket.Options.SetRequestHeader("User-Agent", _options.UserAgent);
                _logger.LogInformation("Connecting to {Uri}", uri);
                using (var connectionTimeout = CancellationTokenSource.CreateLinkedTokenSource(shutdown))
                {
                    // The linked source cancels after 15 s or on shutdown, whichever comes first.
                    connectionTimeout.CancelAfter(TimeSpan.FromSeconds(15));
                    try
                    {
                        await _webSocket.ConnectAsync(uri, connectionTimeout.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException) when (!shutdown.IsCancellationRequested)
                    {
                        // The exception filter tells a timeout from shutdown: a timeout becomes a
                        // WebSocketException, is logged at debug below, and leads to a retry after
                        // the 5 s pause.
                        _logger.LogWarning("Connecting to {Uri} timed out", uri);
                        throw new WebSocketException("Connecting timed out");
                    }
                }

                _isConnected = true;
                _logger.LogInformation("Connected to {Uri}", uri);

                _ = Task.Run(RunSendLoop, _cancellationTokenSource.Token);
                // Receiving starts before authentication because TryAuthenticate polls
                // `_isAuthenticated`, which can only change once the pool's reply is read.
                var receiving = ReceiveLoop(shutdown);
                await TryAuthenticate(shutdown).ConfigureAwait(false);
                // The connection is treated as alive until ReceiveLoop returns; then the finally
                // block resets the flags and aborts the socket.
                await receiving.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                _logger.LogDebug("Connect loop cancelled");
                return;
            }
            catch (Exception e)
            {
                _logger.LogDebug(e, $"Disconnected. _isConnected: {_isConnected}, _isAuthenticated: {_isAuthenticated}");
            }
            finally
            {
                _isConnected = false;
                _isAuthenticated = false;
                // Aborting here leaves SendLoop seeing a socket that is not open, so it backs off
                // until a new one is created.
                try { _webSocket?.Abort(); } catch { /* no-op */ }
            }

            if (shutdown.IsCancellationRequested)
                return;

            // There is a fixed 5 s pause between connection attempts, and shutdown during the
            // pause ends the loop.
            try { await Task.Delay(TimeSpan.FromSeconds(5), shutdown).ConfigureAwait(false); }
            catch (OperationCanceledException) { return; }

            try { HandleReconnect(uri); }
            catch (Exception e) { _logger.LogDebug(e, ""); }
        }
    }

    private async Task ReceiveLoop(CancellationToken token)
    {
        const int bufferSize = 16384;
        // Works on the socket that was current when the loop started, even if a reconnect later
        // replaces the field.
        var webSocket = _webSocket;
        if (webSocket is null)
            return;

        var buffer = new byte[bufferSize];
        var sb = new StringBuilder();

        // A message may arrive in several frames. Each frame is appended to `sb` and dispatched
        // only when EndOfMessage is set; with a 16384-byte buffer, a 40000-byte message takes
        // three reads.
        while (!token.IsCancellationRequested && webSocket.State == WebSocketState.Open)
        {
            WebSocketReceiveResult result;
            try
            {
                result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (WebSocketException e)
            {
                _logger.LogDebug(e, "Software aborted connection. Pausing for 5 seconds and reconnecting.");
                // Returning normally lets ConnectLoop's await complete, so the finally block and
                // the 5 s reconnect pause follow.
                return;
            }

            if (result.MessageType == WebSocketMessageType.Close)
                break;

            sb.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
            if (result.EndOfMessage)
            {
                var message = sb.ToString();
                sb.Clear();
                _logger.LogDebug("Received message of type {MessageType}. Message content: {Message}", result.MessageType, message);
                try
                {
                    // Handler errors are logged and the loop keeps reading, so one bad message
                    // does not drop the connection.
                    HandleMessage(message);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error handling message");
                }
            }
        }

        // A polite close is only attempted when the loop ended for a reason other than a received
        // Close frame or a failed read.
        if (webSocket.State == WebSocketState.Open)
        {
            try
            {
                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Generic Close", token).ConfigureAwait(false);
            }
            catch
            {
                // no-op
            }
        }
    }

    private async Task TryAuthenticate(CancellationToken shutdown)
    {
        try
        {
            // There are at most three attempts, each followed by a 200 ms wait. If no reply sets
            // `_isAuthenticated` within that time, the request is sent again, so the pool may
            // receive duplicates.
            for (var attempt = 0; attempt < 3; attempt++)
            {
                _logger.LogDebug("Sending authentication request, attempt {Attempt}", attempt + 1);
                await SendMessage(new AuthenticateRequest
                    {
                        Token = _options.AccessToken,
                        DeviceId = _deviceIdProvider.GetDeviceId(),
                        Alias = _options.Alias,
                        Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString(),
                        Os = _deviceIdProvider.GetOperatingSystem(),
                        Pps = _options.Pps,
                        PayoutId = _options.ZalronexAddress,
                        TrainerType = _options.Trainer.Cpu ? _options.Trainer.CpuTrainerType : _options.Trainer.GpuTrainerType,
                        CpuModel = _options.Trainer.Cpu ? FilterHolder.GetCpuModel() : null
                    })
                    .ConfigureAwait(false);

                // This delay observes the shared token source rather than the `shutdown`
                // parameter.
                await Task.Delay(200, _cancellationTokenSource.Token).ConfigureAwait(false);
                if (_isAuthenticated || _cancellationTokenSource.IsCancellationRequested)
                    break;

                _logger.LogDebug("Not authenticated yet, retrying after pause attempt {Attempt}.", attempt + 1);
            }

            if (!_isAuthenticated && !_cancellationTokenSource.IsCancellationRequested)
                _logger.LogWarning("Authentication failed");
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error during authentication");
        }
    }

    public async Task<SubmitSolutionRequest> SubmitSolution(LocalSolutionItem lsi)
    {
        var newMsg = new SubmitSolutionRequest(_deviceIdProvider.GetDeviceId())
        {
            MessageVersion = SubmitSolutionRequest.ScoreAwareMessageVersion,
            PublicKey = lsi.GetPublicKey(),
            Solution = lsi.GetNonce(),
            Epoch = lsi.Epoch,
            LocalCreatedDate = lsi.Created,
            RandomMiningSeed = lsi.GetRandomSeed(),
            ParentId = lsi.ParentId,
            AnchorTickDigest = lsi.AnchorTickDigest,
            Score = lsi.Score
        };
        await SendMessage(newMsg).ConfigureAwait(false);
        // The request object that was built is returned, so the caller can keep the exact values
        // it submitted.
        return newMsg;
    }


    /// <summary>
    /// Submit a database-tree build or incremental-update task to the pool and wait for the
    /// response; returns null when the lock or the response times out.
    /// </summary>
    public async Task<TreeSubmitResponse?> SubmitTreeAsync(TreeSubmitRequest request, TimeSpan timeout)
    {
        // The timeout applies to the lock and again to the reply, so a 10 s timeout can take up to
        // about 20 s before null is returned.
        if (!await _submitResponseLock.WaitAsync(timeout))
            return null;
        try
        {
            var tcs = new TaskCompletionSource<TreeSubmitResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Install the waiter before sending to avoid a (very narrow but possible) race
            // where the response could arrive between send and waiter registration.
            _treeSubmitWaiter = tcs;
            await SendMessage(request);
            var completed = await Task.WhenAny(tcs.Task, Task.Delay(timeout));
            // Task.Delay is given no token, so the timer keeps running after the reply arrives,
            // until it expires.
            return completed == tcs.Task ? await tcs.Task : null;
        }
        finally
        {
            // The waiter is cleared before the lock is released, so a late reply cannot complete
            // the next caller's waiter.
            _treeSubmitWaiter = null;
            _submitResponseLock.Release();
        }
    }

    /// <summary>
    /// Ask the pool for a freshly-anchored archiver tick digest under its current database-tree
    /// snapshot.
    /// </summary>
    public async Task<FreshAnchorResponse?> RequestFreshAnchorAsync(TimeSpan timeout)
    {
        if (!await _anchorResponseLock.WaitAsync(timeout))
            return null;
        try
        {
            var tcs = new TaskCompletionSource<FreshAnchorResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
            // As with tree submission, only one anchor request is in flight, guarded by
            // `_anchorResponseLock`.
            _freshAnchorWaiter = tcs;
            await SendMessage(new FreshAnchorRequest());
            var completed = await Task.WhenAny(tcs.Task, Task.Delay(timeout));
            return completed == tcs.Task ? await tcs.Task : null;
        }
        finally
        {
            _freshAnchorWaiter = null;
            _anchorResponseLock.Release();
        }
    }

    /// <summary>Poll a previously-submitted tree task by job id.</summary>
    public async Task<TreeStatusResponse?> GetTreeStatusAsync(string jobId, TimeSpan timeout)
    {
        var tcs = new TaskCompletionSource<TreeStatusResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
        // A second poll for the same job reuses the first caller's waiter and sends nothing. If
        // the entry vanished between TryAdd and TryGetValue, null is returned at once.
        if (!_treeStatusWaiters.TryAdd(jobId, tcs))
        {
            // Job already has an outstanding poll waiter; let the previous one resolve.
            if (!_treeStatusWaiters.TryGetValue(jobId, out var prev)) return null;
            tcs = prev;
        }
        else
        {
            await SendMessage(new TreeStatusRequest { JobId = jobId });
        }
        try
        {
            var completed = await Task.WhenAny(tcs.Task, Task.Delay(timeout));
            return completed == tcs.Task ? await tcs.Task : null;
        }
        finally
        {
            // Each caller removes the key when it finishes, so the first one done clears the
            // shared entry and the next poll sends a fresh request.
            _treeStatusWaiters.TryRemove(jobId, out _);
        }
    }

    /// <summary>
    /// Ask the pool for information about an address.
    /// </summary>
    public async Task<AddressInfoResponse?> RequestAddressInfoAsync(string pubkey, TimeSpan timeout)
    {
        var tcs = new TaskCompletionSource<AddressInfoResponse>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Works like the tree-status polling: concurrent lookups for one pubkey, case-insensitive,
        // share a single request and waiter.
        if (!_addressInfoWaiters.TryAdd(pubkey, tcs))
        {
            if (!_addressInfoWaiters.TryGetValue(pubkey, out var prior)) return null;
            tcs = prior;
        }
        else
        {
            await SendMessage(new AddressInfoRequest { Pubkey = pubkey });
        }
        try
        {
            var completed = await Task.WhenAny(tcs.Task, Task.Delay(timeout));
            return completed == tcs.Task ? await tcs.Task : null;
        }
        finally
        {
            _addressInfoWaiters.TryRemove(pubkey, out _);
        }
    }

}
