using System.Timers;
using Microsoft.Extensions.Logging;

public sealed partial class TrainingScheduler
{
    private void OnTimerElapsed(object? sender, ElapsedEventArgs e)
    {
        var now = DateTime.UtcNow;
        var task = statusMonitor.CurrentTask;
        foreach (var type in trainerRegistry.Types)
        {
            trainerCounters.AddOrUpdate(type, 1, (_, count) => count + 1);
            trainerTimestamps[type] = now;
            if (task?.Identity != null)
                trainerPrimaryCounts.AddOrUpdate(type, 1, (_, count) => count + 1);
            else
                trainerSecondaryCounts.AddOrUpdate(type, 1, (_, count) => count + 1);
        }
        logger.LogInformation("Training schedule on {DeviceId}: epoch {Epoch}, tick {Tick}, trainers [{Trainers}], persisted chains {Chains}, last run {LastRun:O}",
            deviceIdProvider.GetDeviceId(), task?.Epoch, statusMonitor.CurrentTick, string.Join(", ", trainerRegistry.Types), chainStore.Count, lastRun);
        lastRun = now;
    }

    private void OnCancellationRequested() => timer.Stop();
}
