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
    public void RequestTask()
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
                var auth = Read<AuthenticateResponse>(document.RootElement);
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
                var seed = Read<MiningRandomSeed>(document.RootElement);
                _logger.LogInformation("Random seed {Seed} for epoch {Epoch}", seed.Seed, seed.Epoch);
                RandomSeedReceived?.Invoke(this, seed);
                break;
            case MessageType.MiningSeedFlushHint:
                var hint = Read<MiningSeedFlushHint>(document.RootElement);
                _logger.LogInformation("Seed flush hint at tick {Tick}", hint.Tick);
                SeedFlushHintReceived?.Invoke(this, hint);
                break;
            case MessageType.MiningCurrentTick:
                var tick = Read<MiningCurrentTick>(document.RootElement);
                _logger.LogInformation("Current tick {Tick}", tick.Tick);
                CurrentTickReceived?.Invoke(this, tick);
                break;
            case MessageType.WorkerResponse:
                var trainer = Read<TrainerResponse>(document.RootElement);
                _logger.LogInformation("Trainer response for {TrainerType}", trainer.TrainerType);
                TrainerResponseReceived?.Invoke(this, trainer);
                break;
            case MessageType.TaskResponse:
                var task = Read<TaskResponse>(document.RootElement);
                _logger.LogInformation("Task for epoch {Epoch} received", task.Epoch);
                TaskReceived?.Invoke(this, task);
                break;
            case MessageType.ClientVersionCheckResponse:
                VersionCheckReceived?.Invoke(this, Read<ClientVersionCheckResponse>(document.RootElement));
                break;
            case MessageType.AntColonyMiningInfoUpdate:
                MiningInfoUpdated?.Invoke(this, Read<AntColonyMiningInfoUpdate>(document.RootElement));
                break;
            case MessageType.AntColonyMinerConfigUpdate:
                MinerConfigUpdated?.Invoke(this, Read<AntColonyMinerConfigUpdate>(document.RootElement));
                break;
            case MessageType.AntColonyParentResponse:
                ParentResponseReceived?.Invoke(this, Read<AntColonyParentResponse>(document.RootElement));
                break;
            case MessageType.AntColonyParentAssignment:
                ParentAssignmentReceived?.Invoke(this, Read<AntColonyParentAssignment>(document.RootElement));
                break;
            case MessageType.SolutionSubmitRejected:
                var rejected = Read<SolutionSubmitRejected>(document.RootElement);
                _logger.LogWarning("Solution rejected: {Reason}", rejected.Reason);
                SolutionRejected?.Invoke(this, rejected);
                break;
            case MessageType.TreeSubmitResponse:
                _treeSubmitWaiter?.TrySetResult(Read<TreeSubmitResponse>(document.RootElement));
                break;
            case MessageType.TreeStatusResponse:
                var status = Read<TreeStatusResponse>(document.RootElement);
                if (_treeStatusWaiters.TryGetValue(status.JobId, out var statusWaiter))
                    statusWaiter.TrySetResult(status);
                break;
            case MessageType.AddressInfoResponse:
                var info = Read<AddressInfoResponse>(document.RootElement);
                if (_addressInfoWaiters.TryGetValue(info.Pubkey, out var infoWaiter))
                    infoWaiter.TrySetResult(info);
                break;
            case MessageType.FreshAnchorResponse:
                _freshAnchorWaiter?.TrySetResult(Read<FreshAnchorResponse>(document.RootElement));
                break;
            default:
                _logger.LogDebug("Unhandled message type {MessageType}", type);
                break;
        }
    }

    private static T Read<T>(JsonElement element) => element.Deserialize<T>(JsonOptions);
}
