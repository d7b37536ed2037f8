using System.Timers;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.Training;

public sealed partial class MiningStatusMonitor
{
    public TaskResponse CurrentTask => currentTask;

    public MiningRandomSeed RandomSeed => randomSeed;

    public long CurrentTick { get; private set; }

    private void dlq(object sender, ElapsedEventArgs e)
    {
        var stateMachine = new RefreshStateMachine { owner = this, builder = System.Runtime.CompilerServices.AsyncVoidMethodBuilder.Create(), state = -1 };
        stateMachine.builder.Start(ref stateMachine);
    }

    private void dlq(object sender, TaskResponse task) => currentTask = task;

    private void dlq(object sender, MiningRandomSeed seed) => randomSeed = seed;

    private void dlq(object sender, MiningSeedFlushHint hint) => randomSeed = MiningRandomSeed.Empty;

    private void dlq(object sender, MiningCurrentTick tick) => CurrentTick = tick.Tick;

    private void dlq(object sender, AuthenticateResponse response) => statusFlag = response.Success;

    private void eps() => refreshTimer.Stop();
}
