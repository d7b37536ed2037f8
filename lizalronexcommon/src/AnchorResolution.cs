namespace li.zalronex.common;

/// <summary>
/// Decides which anchor tick a solution was mined against. Pure logic so the miner and the
/// server can share it and it is unit-testable. <see cref="Resolve"/> is the final tick, the parent epoch,
/// and the warning to attach.
/// </summary>
public static class AnchorResolution
{
    /// <summary>
    /// The outcome of <see cref="Resolve"/>.
    /// </summary>
    /// <param name="AnchorTick">The tick the solution is bound to; the miner stamps it into the envelope.</param>
    /// <param name="Verified">True when the tick comes from the digest itself or a confirming lookup.</param>
    /// <param name="Error">Set when the request cannot be accepted; everything else is then meaningless.</param>
    /// <param name="Warning">Set when we accepted the tick unverified — the caller should tell the miner.</param>
    public readonly record struct Result(int AnchorTick, bool Verified, string? Error, string? Warning)
    {
        /// <summary>True when the request was accepted.</summary>
        public bool Ok => Error == null;
    }

    /// <summary>
    /// Resolves the anchor tick for a solution.
    /// </summary>
    /// <param name="claimedTick">The explicit <c>anchorTick</c> / <c>anchorTickFromEpoch</c>, when supplied.</param>
    /// <param name="digestHex">The <c>anchorTickDigest</c>. The only authoritative half of the pair.</param>
    /// <param name="knownAnchors">The pool's current recent-anchor map (tick, hex digest). May be empty.</param>
    /// <param name="currentTick">The live network tick, used to reject a future tick.</param>
    public static Result Resolve(int? claimedTick, string digestHex, IReadOnlyList<(uint Tick, string Digest)> knownAnchors,
        int currentTick)
    {
        if (string.IsNullOrWhiteSpace(digestHex))
        {
            return Reject("anchorTickDigest is required");
        }

        int? claimed = claimedTick is > 0 ? claimedTick.Value : null;

        // The one thing worth rejecting up front: a tick from the future cannot belong to any epoch that ever
        // completed.
        if (claimed is int claimedNonNull && currentTick > 0 && claimedNonNull > currentTick)
        {
            return Reject($"anchorTick {claimedNonNull} is in the future (current tick {currentTick})");
        }

        // The digest is the answer. The pool has the value for every recent anchor, so look it up rather than
        // trusting the caller's half of the pair.
        uint? known = null;
        if (knownAnchors != null)
        {
            foreach ((uint tick, string digest) in knownAnchors)
            {
                if (string.Equals(digest, digestHex, StringComparison.OrdinalIgnoreCase))
                {
                    known = tick;
                    break;
                }
            }
        }

        if (known.HasValue)
        {
            uint verified = known.Value;
            if (claimed is int claimedTickValue && claimedTickValue != (int)verified)
            {
                // either disagreeing half rejects the digest
                return Reject($"anchorTick {claimedTickValue} does not match the digest, which belongs to tick {verified} " +
                          "— the chain was mined against a different anchor than it claims");
            }

            return new Result((int)verified, Verified: true, Error: null, Warning: null);
        }

        // The digest is not in the pool's map. An explicit tick is then the best we have; without one there is
        // nothing to store.
        if (claimed is not int claimedValue)
        {
            return Reject("anchorTickDigest is not in the pool's recent-anchor list — send anchorTick as well if you " +
                      "deliberately mined against an older anchor");
        }

        return new Result(claimedValue, Verified: false, Error: null,
            Warning: $"anchor tick {claimedValue} could not be verified against the pool's recent-anchor list; " +
                     "using the value you supplied. If it is wrong, the first node will be rejected as stale.");
    }

    // Error is always set here, which keeps Ok false and every other field at its default.
    internal static Result Reject(string why) => new(0, Verified: false, Error: why, Warning: null);
}
