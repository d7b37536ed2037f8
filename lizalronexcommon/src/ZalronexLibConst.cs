namespace li.zalronex.common;

/// <summary>
/// Chain-wide tick constants read by <see cref="Helper.MiningSeedRotationHelper"/> and
/// <see cref="Model.EpochInfo"/>.
/// </summary>
public static class ZalronexLibConst
{
    /// <summary>Number of ticks a mining seed stays in force before it rotates.</summary>
    public const int MINING_SEED_ROTATION_INTERVAL = 1000;

    /// <summary>Upper bound of ticks an epoch can span.</summary>
    public const long MAX_NUMBER_OF_TICKS_PER_EPOCH = 1_000_000;
}
