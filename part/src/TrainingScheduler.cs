using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Timers;
using li.zalronex.lib.model.Interfaces.Training;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public sealed partial class TrainingScheduler
{
    private ILogger<TrainingScheduler> logger;
    private MiningStatusMonitor statusMonitor;
    private DeviceIdProvider deviceIdProvider;
    private CacheOptions options;
    private ChainStore chainStore;
    private TrainerRegistry trainerRegistry;
    private System.Timers.Timer timer;
    private ConcurrentDictionary<TrainerType, int> trainerCounters = new ConcurrentDictionary<TrainerType, int>();
    private ConcurrentDictionary<TrainerType, int[]> trainerSamples = new ConcurrentDictionary<TrainerType, int[]>();
    private ConcurrentDictionary<TrainerType, DateTime> trainerTimestamps = new ConcurrentDictionary<TrainerType, DateTime>();
    private ConcurrentDictionary<TrainerType, int> trainerPrimaryCounts = new ConcurrentDictionary<TrainerType, int>();
    private ConcurrentDictionary<TrainerType, int> trainerSecondaryCounts = new ConcurrentDictionary<TrainerType, int>();
    private DateTime lastRun = DateTime.MinValue;

    public TrainingScheduler(
        ILogger<TrainingScheduler> logger,
        MiningStatusMonitor statusMonitor,
        DeviceIdProvider deviceIdProvider,
        IOptions<CacheOptions> options,
        ChainStore chainStore,
        TrainerRegistry trainerRegistry,
        CancellationTokenSource cancellationTokenSource)
    {
        this.trainerRegistry = trainerRegistry;
        this.chainStore = chainStore;
        this.options = options.Value;
        this.logger = logger;
        this.statusMonitor = statusMonitor;
        this.deviceIdProvider = deviceIdProvider;
        timer = new System.Timers.Timer(30000d);
        timer.Elapsed += OnTimerElapsed;
        timer.Start();
        cancellationTokenSource.Token.Register(OnCancellationRequested);
    }
}
