namespace li.zalronex.common.Helper;

/// <summary>
/// Mining-seed rotation window arithmetic, based on
/// <see cref="ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL"/>.
/// </summary>
public static class MiningSeedRotationHelper
{
    /// <summary>
    /// Current rotation interval in ticks.
    /// </summary>
    public static int Interval => ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL;

    /// <summary>
    /// Largest window-start tick that is ≤ <paramref name="tick"/>.
    /// </summary>
    public static long GetWindowStart(long tick) =>
        tick / ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL * ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL;

    /// <summary>
    /// Exclusive end of the rotation window containing <paramref name="tick"/>,
    /// i.e. the next window-start tick after <paramref name="tick"/>.
    /// </summary>
    public static long GetWindowEnd(long tick) =>
        (tick / ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL + 1) * ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL;

    /// <summary>
    /// <c>True</c> iff <paramref name="tick"/> is a window-start tick
    /// (<c>tick % Interval == 0</c>).
    /// </summary>
    public static bool IsRotationTick(long tick) =>
        tick % ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL == 0;

    /// <summary>
    /// Number of ticks from <paramref name="tick"/> until the next rotation.
    /// </summary>
    public static long TicksUntilRotation(long tick) =>
        ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL - tick % ZalronexLibConst.MINING_SEED_ROTATION_INTERVAL;
}
