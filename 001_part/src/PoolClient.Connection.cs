using System.Net.WebSockets;
using System.Text.Json;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.Training;
using Microsoft.Extensions.Logging;

public sealed partial class PoolClient
{
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };
    private int _sendLoopRunning;

    public bool IsConnected => _isConnected;

    public bool IsAuthenticated => _isAuthenticated;

    private async Task RunConnectionLoop()
    {
        try
        {
            await ConnectLoop(_cancellationTokenSource.Token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogDebug(e, "Connection loop ended");
        }
    }

    private async Task RunSendLoop()
    {
        if (Interlocked.Exchange(ref _sendLoopRunning, 1) == 1)
            return;
        await SendLoop(_cancellationTokenSource.Token).ConfigureAwait(false);
    }

    private void HandleReconnect(Uri uri)
    {
        _logger.LogInformation("Reconnecting to {Uri}", uri);
    }

    /// <summary>Asks the pool for the current mining task.</summary>
    public void cpo()
    {
        SendMessage(new BaseMessageImpl { MessageType = MessageType.TaskRequest });
    }

    public Task SendMessage(object message)
    {
        _sendQueue.Enqueue(message);
        _sendSignal.Release();
        return Task.CompletedTask;
    }

    private static string GetJsonMessage(object message) => JsonSerializer.Serialize(message, message.GetType());

    private void HandleMessage(string message)
    {
        using var document = JsonDocument.Parse(message);
        if (!document.RootElement.TryGetProperty(nameof(IBaseMessage.MessageType), out var typeElement))
        {
            _logger.LogWarning("Message without type received");
            return;
        }

        var type = (MessageType)typeElement.GetInt32();
        switch (type)
        {
            case MessageType.AuthenticateResponse:
                var auth = Read<AuthenticateResponse>(message);
                _isAuthenticated = auth.Success;
                if (auth.Success)
                    _logger.LogInformation("Authenticated at pool");
                else
                    _logger.LogError("Pool refused authentication: {Message}", auth.Message);
                AuthenticationReceived?.Invoke(this, auth);
                if (auth.Success)
                    _sendSignal.Release();
                break;
            case MessageType.MiningRandomSeed:
                var seed = Read<MiningRandomSeed>(message);
                _logger.LogInformation("Random seed {Seed} for epoch {Epoch}", seed.Seed, seed.Epoch);
                RandomSeedReceived?.Invoke(this, seed);
                break;
            case MessageType.MiningSeedFlushHint:
                var hint = Read<MiningSeedFlushHint>(message);
                _logger.LogInformation("Seed flush hint at tick {Tick}", hint.Tick);
                SeedFlushHintReceived?.Invoke(this, hint);
                break;
            case MessageType.MiningCurrentTick:
                var tick = Read<MiningCurrentTick>(message);
                _logger.LogInformation("Current tick {Tick}", tick.Tick);
                CurrentTickReceived?.Invoke(this, tick);
                break;
            case MessageType.WorkerResponse:
                var trainer = Read<TrainerResponse>(message);
                _logger.LogInformation("Trainer response for {TrainerType}", trainer.TrainerType);
                TrainerResponseReceived?.Invoke(this, trainer);
                break;
            case MessageType.TaskResponse:
                var task = Read<TaskResponse>(message);
                _logger.LogInformation("Task for epoch {Epoch} received", task.Epoch);
                TaskReceived?.Invoke(this, task);
                break;
            case MessageType.ClientVersionCheckResponse:
                VersionCheckReceived?.Invoke(this, Read<ClientVersionCheckResponse>(message));
                break;
            case MessageType.AntColonyMiningInfoUpdate:
                MiningInfoUpdated?.Invoke(this, Read<AntColonyMiningInfoUpdate>(message));
                break;
            case MessageType.AntColonyMinerConfigUpdate:
                MinerConfigUpdated?.Invoke(this, Read<AntColonyMinerConfigUpdate>(message));
                break;
            case MessageType.AntColonyParentResponse:
                ParentResponseReceived?.Invoke(this, Read<AntColonyParentResponse>(message));
                break;
            case MessageType.AntColonyParentAssignment:
                ParentAssignmentReceived?.Invoke(this, Read<AntColonyParentAssignment>(message));
                break;
            case MessageType.SolutionSubmitRejected:
                var rejected = Read<SolutionSubmitRejected>(message);
                _logger.LogWarning("Solution rejected: {Reason}", rejected.Reason);
                SolutionRejected?.Invoke(this, rejected);
                break;
            case MessageType.TreeSubmitResponse:
                _treeSubmitWaiter?.TrySetResult(Read<TreeSubmitResponse>(message));
                break;
            case MessageType.TreeStatusResponse:
                var status = Read<TreeStatusResponse>(message);
                if (_treeStatusWaiters.TryGetValue(status.JobId, out var statusWaiter))
                    statusWaiter.TrySetResult(status);
                break;
            case MessageType.AddressInfoResponse:
                var info = Read<AddressInfoResponse>(message);
                if (_addressInfoWaiters.TryGetValue(info.Pubkey, out var infoWaiter))
                    infoWaiter.TrySetResult(info);
                break;
            case MessageType.FreshAnchorResponse:
                _freshAnchorWaiter?.TrySetResult(Read<FreshAnchorResponse>(message));
                break;
            default:
                _logger.LogDebug("Unhandled message type {MessageType}", type);
                break;
        }
    }

    private static T Read<T>(string message) => JsonSerializer.Deserialize<T>(message, JsonOptions);
}
