namespace li.zalronex.common;

/// <summary>
/// The <b>target submission</b> gate: rejects a <b>score</b> or <b>tree</b>
/// whose public key is not among the configured <b>targets</b>.
/// </summary>
public static class TargetShareGate
{
    /// <summary>
    /// The reason reported for a rejected submission.
    /// </summary>
    public const string RejectReason = "Not a Target";

    /// <summary>
    /// True when this <b>score</b> or <b>tree</b> must be rejected because its
    /// public key is not a <b>target</b>.
    ///
    /// <para>
    /// Nothing is rejected when the gate is off, the target set is not live or
    /// empty, or the public key is missing or not 32 bytes long.
    /// </para>
    /// </summary>
    /// <param name="enabled">
    /// The ruleset's own switch.
    /// </param>
    /// <param name="targetsAreLive">
    /// Whether the <b>target</b> set has been loaded and is in use.
    /// </param>
    /// <param name="targets">
    /// The <b>target</b> operators' public keys as hex.
    /// </param>
    /// <param name="publicKey">The score's or tree's own public key, raw bytes as the log carries them.</param>
    public static bool ShouldReject(
        bool enabled, bool targetsAreLive, IReadOnlyCollection<string> targets, byte[] publicKey)
    {
        if (!enabled) return false;
        if (!targetsAreLive) return false;
        if (targets is null or { Count: 0 }) return false;
        if (publicKey is null or { Length: not 32 }) return false;

        return !Contains(targets, Convert.ToHexString(publicKey));
    }

    // The target set may hold hex in either case, while Convert.ToHexString
    // yields upper-case. A hash set is probed directly and with the lower-case
    // form; any other collection is compared case-insensitively.
    private static bool Contains(IReadOnlyCollection<string> targets, string pubkeyHex) =>
        targets is HashSet<string> set
            ? set.Contains(pubkeyHex) || set.Contains(pubkeyHex.ToLowerInvariant())
            : targets.Any(t => string.Equals(t, pubkeyHex, StringComparison.OrdinalIgnoreCase));
}
