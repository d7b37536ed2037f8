namespace li.zalronex.common;

/// <summary>
/// The per-identity min-diff rule, extracted as a pure function so it can be tested without the runtime:
///
///   effective target for identity I  =  (per-id target is set) ? max(t, 0) : max(globalTarget, 0)
///   keep mining I                    =  bestScore[I] &gt; effectiveTarget
///
/// Inclusion is a strict compare: a share scoring exactly the target does not pass, so zero is the lowest
/// meaningful target (<see cref="Resolve"/> clamps a negative per-id to zero rather than letting it fall
/// through to the global). An unset/null per-id target falls back to the global floor.
/// </summary>
public static class MiningTargetRule
{
    /// <summary>
    /// <c>0</c> means "no target": scores are non-negative, so a target of zero sieves nothing.
    /// </summary>
    public const int NoTarget = 0;

    public static int Resolve(int? perIdTarget, int globalTarget)
    {
        if (perIdTarget is { } perId)
            return perId > NoTarget ? perId : NoTarget; // negative → NoTarget
        return globalTarget > NoTarget ? globalTarget : NoTarget; // > 0 → the floor; else NoTarget
    }

    public static bool ShouldKeepMining(int effectiveBest, int target) => effectiveBest > target;
}
