using System.Collections.Concurrent;
using li.zalronex.lib.model.Interfaces.Training;
using Microsoft.Extensions.Logging;

public sealed partial class DeviceIdProvider
{
    private ILogger<DeviceIdProvider> logger;
    private string deviceId;
    private TrainerType trainerType;
    private string deviceLabel;
    private ConcurrentDictionary<TrainerType, string> trainerDeviceIds;
}
