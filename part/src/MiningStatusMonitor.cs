using li.zalronex.lib.Training;
using li.zalronex.lib.model;
using li.zalronex.lib.model.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading;
using System.Timers;
using li.zalronex.lib;
using li.zalronex.lib.Model.Messages;

public sealed partial class MiningStatusMonitor
{
    private System.Timers.Timer refreshTimer;
    private readonly Microsoft.Extensions.Logging.ILogger logger;
    private readonly CacheOptions cacheOptions;
    private readonly System.Threading.CancellationTokenSource cancellationTokenSource;
    private readonly PoolClient poolClient;
    private System.EventHandler<li.zalronex.lib.Training.TaskResponse> taskHandler;
    private System.EventHandler<li.zalronex.lib.model.Configuration.MiningRandomSeed> randomSeedHandler;
    private System.EventHandler<li.zalronex.lib.model.Configuration.MiningSeedFlushHint> seedFlushHintHandler;
    private System.EventHandler<li.zalronex.lib.model.Configuration.MiningCurrentTick> currentTickHandler;
    private System.EventHandler<li.zalronex.lib.Model.Messages.AuthenticateResponse> authenticateHandler;
    private bool isAuthenticated;
    private string filter = MessageCatalog.cgw(-32044542);
    private li.zalronex.lib.Training.TaskResponse currentTask = new li.zalronex.lib.Training.TaskResponse(){Epoch = 0, RandomMiningSeed = System.Convert.ToHexString(new byte[32])};
    private li.zalronex.lib.model.Configuration.MiningRandomSeed randomSeed = li.zalronex.lib.model.Configuration.MiningRandomSeed.Empty;
    public MiningStatusMonitor(Microsoft.Extensions.Logging.ILogger<MiningStatusMonitor> logger, Microsoft.Extensions.Options.IOptions<CacheOptions> options, System.Threading.CancellationTokenSource cancellationTokenSource, DeviceIdProvider deviceIdProvider, PoolClient poolClient) {
        this.poolClient = poolClient;
        this.logger = logger;
        this.cancellationTokenSource = cancellationTokenSource;
        cacheOptions = options.Value;
        filter = FilterHolder.elg();
        refreshTimer = new System.Timers.Timer(10000d);
        refreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnRefreshTimerElapsed);
        refreshTimer.Start();
        this.poolClient.TaskReceived += new System.EventHandler<li.zalronex.lib.Training.TaskResponse>(OnTaskReceived);
        this.poolClient.RandomSeedReceived += new System.EventHandler<li.zalronex.lib.model.Configuration.MiningRandomSeed>(OnRandomSeedReceived);
        this.poolClient.SeedFlushHintReceived += new System.EventHandler<li.zalronex.lib.model.Configuration.MiningSeedFlushHint>(OnSeedFlushHintReceived);
        this.poolClient.CurrentTickReceived += new System.EventHandler<li.zalronex.lib.model.Configuration.MiningCurrentTick>(OnCurrentTickReceived);
        this.poolClient.AuthenticationReceived += new System.EventHandler<li.zalronex.lib.Model.Messages.AuthenticateResponse>(OnAuthenticationReceived);
        this.poolClient.RequestTask();
        cancellationTokenSource.Token.Register(new System.Action(OnCancellationRequested));
    }
    [System.Serializable]
    private sealed class PredicateCache
    {
        public static System.Func<ComputeDevice, bool> cachedPredicateOne;
        public static System.Func<ComputeDevice, bool> cachedPredicateTwo;
        public static readonly MiningStatusMonitor.PredicateCache Instance = new MiningStatusMonitor.PredicateCache();
        public PredicateCache() {
        }
    }
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct RefreshStateMachine : System.Runtime.CompilerServices.IAsyncStateMachine
    {
        public int state;
        public System.Runtime.CompilerServices.AsyncVoidMethodBuilder builder;
        public MiningStatusMonitor owner;
        void System.Runtime.CompilerServices.IAsyncStateMachine.MoveNext() {
            MiningStatusMonitor monitor = owner;
            try {
                if (monitor.currentTask?.Identity == null) {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(monitor.logger, MessageCatalog.cgw(-32026397), System.Array.Empty<object>());
                } else {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(monitor.logger, MessageCatalog.cgw(-32026435), System.Array.Empty<object>());
                }
                monitor.poolClient.RequestTask();
            } catch (System.Exception exception) {
                state = -2;
                builder.SetException(exception);
                return;
            }
            state = -2;
            builder.SetResult();
        }
        [System.Diagnostics.DebuggerHidden]
        void System.Runtime.CompilerServices.IAsyncStateMachine.SetStateMachine(System.Runtime.CompilerServices.IAsyncStateMachine stateMachine) {
            builder.SetStateMachine(stateMachine);
        }
    }
}
