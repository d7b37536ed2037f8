using System.IO.Compression;
using System.Timers;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using Microsoft.Extensions.Logging;

public sealed partial class TrainerService
{
    public bool HasTrainer => !_localTrainerResponse.IsEmpty;

    public IReadOnlyCollection<TrainerType> TrainerTypes => (IReadOnlyCollection<TrainerType>)_localTrainerResponse.Keys;

    private void UpdateRequest(object? sender, ElapsedEventArgs e) => UpdateRequest();

    private void UpdateRequest()
    {
        var trainer = _applicationOptions.Trainer;
        _trainerTypes = [];
        if (trainer.Cpu) _trainerTypes.Add(trainer.CpuTrainerType);
        if (trainer.Gpu) _trainerTypes.Add(trainer.GpuTrainerType);
        var types = _trainerTypes.ToDictionary(t => t, t => _localTrainerResponse_Hash.TryGetValue(t, out var hash) ? hash : Array.Empty<byte>());
        _logger.LogInformation("Requesting trainer for {TrainerTypes}", string.Join(", ", types.Keys));
        _poolClient.SendMessage(new WorkerRequest(types));
    }

    private void RunWorkerLoop()
    {
        if (!_applicationOptions.Trainer.CustomRunner)
            UpdateRequest();
    }

    private void OnCancellationRequested() => _workerRequestTimer.Stop();

    private static byte[] Decompress(byte[] data)
    {
        using var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
        using var output = new MemoryStream();
        input.CopyTo(output);
        return output.ToArray();
    }
}
