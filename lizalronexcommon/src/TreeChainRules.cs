namespace li.zalronex.common;

/// <summary>
/// Shapes a <b>submission</b>'s <b>nonce chain</b> before any grader reads it.
///
/// <para>
/// A chain is a list of 32-byte <b>nonce</b>s, at most <see cref="MaxChainLength"/>
/// long. An all-zero tail is trimmed; a zero nonce before the end, a nonce of the
/// wrong length, a chain that is too long and a nonce that repeats an earlier one
/// are reported as errors.
/// </para>
/// </summary>
public static class TreeChainRules
{
    /// <summary>The <b>protocol</b>'s own ceiling on <b>submission</b> chain length.</summary>
    public const int MaxChainLength = 128;

    /// <summary>
    /// Normalises a <b>submission</b>'s <b>nonce chain</b>: folds an all-zero
    /// tail away, then refuses a chain that could not be read as one.
    ///
    /// <para>
    /// The fold is <b>only</b> ever at the end. A zero <b>nonce</b> sitting between
    /// two non-zero ones is a gap in the chain, and that case is an
    /// <see cref="Result.Error">error</see>.
    /// </para>
    ///
    /// <para>
    /// Nothing here says what the chain <i>means</i> — only what shape it has.
    /// </para>
    /// </summary>
    /// <param name="nonces">The chain <b>params</b> carried, in protocol order. Null when it carried none.</param>
    /// <param name="maxDepth">
    /// The largest chain length allowed for this caller, or <c>0</c> for no limit
    /// beyond <see cref="MaxChainLength"/>.
    /// </param>
    public static Result Normalise(IReadOnlyList<byte[]>? nonces, int maxDepth)
    {
        var none = Array.Empty<byte[]>();

        if (nonces is null or { Count: 0 })
            return new Result(none, "nonces is empty");

        // The kept length: everything up to the last non-zero nonce.
        int length = nonces.Count;
        while (length > 0 && IsAllZero(nonces[length - 1]))
            length--;

        if (length == 0)
            return new Result(none, "nonces is empty (all entries were zero)");

        var chain = new List<byte[]>(length);
        for (int i = 0; i < length; i++)
        {
            var n = nonces[i];

            if (IsAllZero(n))
                return new Result(none,
                    $"nonces[{i}] is all zero but is not at the end — the chain has a gap");

            if (n.Length != 32)
                return new Result(none, $"nonces[{i}] must be 32 bytes");

            chain.Add(n);
        }

        if (chain.Count > MaxChainLength)
            return new Result(none, $"chain is {chain.Count} nodes; the maximum is {MaxChainLength}");

        if (maxDepth > 0 && chain.Count > maxDepth)
            return new Result(none,
                $"chain is {chain.Count} nodes but maxDepth says {maxDepth}");

        // A nonce may occupy only one position in a chain.
        if (chain.Count > 1)
        {
            var seen = new HashSet<string>(chain.Count, StringComparer.Ordinal);
            for (int i = 0; i < chain.Count; i++)
                if (!seen.Add(Convert.ToHexString(chain[i])))
                    return new Result(none,
                        $"nonces[{i}] repeats an earlier nonce — one solution cannot occupy two positions in a chain");
        }

        return new Result(chain, null);
    }

    /// <summary>True for an absent or entirely-zero <b>nonce</b>.</summary>
    public static bool IsAllZero(byte[]? b)
    {
        if (b is null || b.Length == 0) return true;

        foreach (var x in b)
            if (x != 0) return false;

        return true;
    }

    /// <summary>What's been decided about a chain's shape.</summary>
    public readonly record struct Result(IReadOnlyList<byte[]> Nonces, string? Error)
    {
        /// <summary>True when the chain is usable.</summary>
        public bool Ok => Error is null;
    }
}
