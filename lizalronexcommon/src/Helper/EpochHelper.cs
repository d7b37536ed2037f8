/*
 * Maps instants to 1-based seven-day epoch numbers counted from a fixed UTC anchor, and maps
 * epochs back to their start and exclusive end instants.
 */
using System;

namespace li.zalronex.common.Helper;

/// <summary>
/// Epoch &lt;-&gt; UTC mapping.
/// 
/// **Anchor:** epoch 1 starts at 2022-04-20 12:00 UTC; every epoch spans 7 days.
/// </summary>
public static class EpochHelper
{
    private static readonly DateTimeOffset Anchor =
        new(2022, 4, 20, 12, 0, 0, TimeSpan.Zero);

    public static long GetCurrentEpoch() => GetEpochFor(DateTimeOffset.UtcNow);

    /// <summary>
    /// Floor, not truncation, puts instants before the anchor in epoch 0 or below; 10 days after
    /// the anchor gives floor(1.43)+1 = 2.
    /// </summary>
    public static long GetEpochFor(DateTimeOffset time) =>
        (long)Math.Floor((time - Anchor).TotalDays / 7.0) + 1L;

    public static DateTimeOffset GetEpochStart(long epoch) =>
        Anchor.AddDays((epoch - 1L) * 7L);

    public static DateTimeOffset GetEpochEnd(long epoch) =>
        Anchor.AddDays(epoch * 7L);

    public static TimeSpan GetTimeRemaining(long epoch) => GetEpochEnd(epoch) - DateTimeOffset.UtcNow;
}
