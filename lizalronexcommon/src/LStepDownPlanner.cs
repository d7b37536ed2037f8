namespace li.zalronex.common;

public enum LStepAction
{
    Hold,
    Step,
    Disable
}

/// <summary>
/// The result of one no-solution L step-down decision.
/// </summary>
public readonly record struct LStepDecision(LStepAction Action, uint NewL, string Reason);

/// <summary>
/// No-Solution L step-down planner. One step when the step interval has passed,
/// interval measured from the last step, hold at the floor.
/// The first step of the epoch fires as soon as the planner is asked.
/// </summary>
public static class LStepDownPlanner
{
    /// <param name="lastStepUtc">When the last successful step-down fired this epoch; null = never.</param>
    /// <param name="nowUtc">Latched once at window processing.</param>
    /// <param name="floor">Mode floor, clamped to [<see cref="AntColonyConst.MinerConfigMinL"/>,
    /// <see cref="AntColonyConst.MinerConfigMaxL"/>].</param>
    /// <remarks>
    /// Step-down rules:
    /// <list type="bullet">
    ///   <item>First step in this epoch (LastStepUtc == null): step immediately.</item>
    ///   <item>Subsequent steps: StepInterval must have elapsed since LastStepUtc.</item>
    /// </list>
    /// </remarks>
    public static LStepDecision Decide(DateTime? lastStepUtc, uint effectiveL, DateTime nowUtc,
        TimeSpan stepInterval, uint floor)
    {
        uint floorClamped = Math.Clamp(floor, AntColonyConst.MinerConfigMinL, AntColonyConst.MinerConfigMaxL);
        if (effectiveL <= floorClamped)
        {
            return new LStepDecision(LStepAction.Hold, effectiveL, $"at floor L={floorClamped}");
        }

        if (stepInterval <= TimeSpan.Zero)
        {
            return new LStepDecision(LStepAction.Hold, effectiveL, "step interval not configured");
        }

        if (lastStepUtc is DateTime last)
        {
            TimeSpan elapsed = nowUtc - last;
            if (elapsed < stepInterval)
            {
                return new LStepDecision(LStepAction.Hold, effectiveL,
                    $"{(stepInterval - elapsed).TotalMinutes:F1} min until next step");
            }
        }

        // Either no prior step this epoch (first fire) or the configured interval has elapsed
        // since the last one.
        string reason = lastStepUtc == null ? "first step this epoch" : "step interval elapsed";
        return new LStepDecision(LStepAction.Step, effectiveL - 1, reason);
    }
}
