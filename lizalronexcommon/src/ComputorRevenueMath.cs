using System.Collections.Generic;

namespace li.zalronex.common;

/// <summary>
/// Per-computor revenue estimates.
/// <para>
/// Each computor's gross revenue is capped at <see cref="GROSS_MAX_PER_COMPUTOR_QUS"/> per epoch.
/// A set of reserved shares (donations) is then taken from it; the set changes at
/// <see cref="BurnIncreaseEpoch"/>.
/// </para>
/// </summary>
public static class ComputorRevenueMath
{
    /// <summary>Gross per-computor cap per epoch.</summary>
    public const long GROSS_MAX_PER_COMPUTOR_QUS = 1_479_289_940L;

    /// <summary>First epoch in which the reserved-share distribution changed, see <see cref="DonationsBurnIncrease"/>.</summary>
    public const int BurnIncreaseEpoch = 227;

    /// <summary>
    /// Fractions in 0..1, applied in this order. The arrays are returned as is, so changing one
    /// changes every later result.
    /// </summary>
    private static readonly double[] DonationsPreBurnIncrease = { 0.55, 0.08, 0.1225 };
    private static readonly double[] DonationsBurnIncrease = { 0.775, 0.08, 0.1225 };

    /// <summary>The reserved-share table in force for a given epoch.</summary>
    public static double[] GetDonationFactors(int epoch) =>
        epoch < BurnIncreaseEpoch ? DonationsPreBurnIncrease : DonationsBurnIncrease;

    /// <summary>
    /// Fraction of gross revenue that is kept after the reserved shares: each share is taken
    /// from what is left after the previous one.
    /// </summary>
    public static double GetKeepFactor(int epoch)
    {
        var factors = GetDonationFactors(epoch);
        double keep = 1.0;
        // Before epoch 227: 0.45 × 0.92 × 0.8775 ≈ 0.3633. From 227: 0.225 × 0.92 × 0.8775 ≈
        // 0.1816, so the net cap is about 268.7 million.
        for (int i = 0; i < factors.Length; i++) keep *= 1.0 - factors[i];
        return keep;
    }

    /// <summary>Expected net per-computor cap for an epoch: <see cref="GROSS_MAX_PER_COMPUTOR_QUS"/> minus the reserved shares.</summary>
    public static long GetEffectiveMaxPerComputor(int epoch) =>
        (long)(GROSS_MAX_PER_COMPUTOR_QUS * GetKeepFactor(epoch));

    /// <summary>Human-readable summary of the reserved shares in force for an epoch.</summary>
    public static string GetDonationSummary(int epoch)
    {
        var parts = new System.Collections.Generic.List<string>();
        // Each share prints as a percent of what remains after the previous one, not of gross. For
        // example, 0.1225 shows as −12.25%.
        foreach (var f in GetDonationFactors(epoch))
            parts.Add($"−{f * 100d:F2}%");
        return parts.Count > 0 ? "donations " + string.Join(" ", parts) : "no donations";
    }
}
