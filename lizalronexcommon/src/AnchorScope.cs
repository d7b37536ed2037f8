namespace li.zalronex.common;

/// <summary>
/// Decides whether the anchor record written at the tick boundary is still usable. The pool derives its
/// branch scope from "the latest completed epoch" but validates against the *live* epoch, so at the boundary
/// a miner on the old epoch could have its parent filter silently dropped. Extracted so the exact condition
/// the miner <em>and</em> the server both rely on is a unit-testable pure function rather than a comparison
/// written twice.
/// </summary>
public static class AnchorScope
{
    /// <summary>
    /// The parent the anchor confines this epoch to, or <c>null</c> when there is none usable.
    /// </summary>
    /// <param name="anchorParentId">The <c>parentId</c> recorded with the anchor; <c>null</c> for the root
    /// branch and for anchors written before the boundary-race fix.</param>
    /// <param name="anchorEpoch">The epoch that anchor was recorded for; <c>null</c> for anchors that predate
    /// that field.</param>
    /// <param name="currentEpoch">The epoch currently in force.</param>
    public static ulong? Effective(ulong? anchorParentId, int? anchorEpoch, int currentEpoch)
    {
        // No parent recorded: the root branch.
        // A pre-upgrade anchor: no epoch stamp, so it cannot prove it belongs here.
        if (anchorParentId is not { } parentId || anchorEpoch != currentEpoch)
        {
            return null;
        }

        return parentId;
    }
}
