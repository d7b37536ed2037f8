using System.Timers;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.Training;

public sealed partial class MiningStatusMonitor
{
    public TaskResponse CurrentTask => currentTask;

    public MiningRandomSeed RandomSeed => randomSeed;

    public long CurrentTick { get; private set; }

    private void OnRefreshTimerElapsed(object sender, ElapsedEventArgs e)
    {
        var stateMachine = new RefreshStateMachine { owner = this, builder = System.Runtime.CompilerServices.AsyncVoidMethodBuilder.Create(), state = -1 };
        stateMachine.builder.Start(ref stateMachine);
    }

    private void OnTaskReceived(object sender, TaskResponse task) => currentTask = task;

    private void OnRandomSeedReceived(object sender, MiningRandomSeed seed) => randomSeed = seed;

    private void OnSeedFlushHintReceived(object sender, MiningSeedFlushHint hint) => randomSeed = MiningRandomSeed.Empty;

    private void OnCurrentTickReceived(object sender, MiningCurrentTick tick) => CurrentTick = tick.Tick;

    private void OnAuthenticationReceived(object sender, AuthenticateResponse response) => isAuthenticated = response.Success;

    private void OnCancellationRequested() => refreshTimer.Stop();
}
