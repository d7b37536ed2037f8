using System;
using System.Collections.Generic;
using System.Linq;

namespace li.zalronex.common;

/// <summary>
/// The outcome of auto-explore planning for one address.
/// <para>
/// A pure data record: the planner produces it and the caller acts on it, so the decision
/// logic is testable on its own.
/// </para>
/// </summary>
/// <param name="PubkeyHex">The address this decision concerns, hex encoded.</param>
/// <param name="Chosen">The candidate to move onto, or <c>null</c> when there is nothing eligible.</param>
/// <param name="Considered">How many candidates were looked at.</param>
/// <param name="ExcludedAncestor">How many were rejected for being on the address's own parent chain.</param>
/// <param name="ExcludedAlreadyExplored">How many were rejected for already being explored.</param>
public sealed record ExploreDecision(
    string PubkeyHex,
    ExploreCandidate Chosen,
    int Considered,
    int ExcludedAncestor,
    int ExcludedAlreadyExplored)
{
    public bool HasPick => Chosen != null;

    /// <summary>
    /// A short human reason for the absence of a pick, strictly for the log line, the real
    /// gate is <see cref="HasPick"/>. Distinguishes the two different failures: nothing to
    /// consider at all, versus candidates existing but all of them excluded.
    /// </summary>
    public string NoPickReason()
    {
        // A pick means there is nothing to explain, so callers can log this without checking
        // HasPick first.
        if (HasPick) return string.Empty;
        // Checked before the counts because having no candidates is a different failure from
        // having every candidate excluded.
        if (Considered == 0)
            return "this address has no parent of its own mined at the requested L (its tree may be a single chain, with no sibling branch to move to)";
        var parts = new List<string>();
        if (ExcludedAncestor > 0) parts.Add($"{ExcludedAncestor} on the current branch");
        if (ExcludedAlreadyExplored > 0) parts.Add($"{ExcludedAlreadyExplored} already explored");
        // The bare count is the fallback when Considered is above zero but both exclusion counts
        // are zero.
        return parts.Count > 0 ? $"all {Considered} candidate(s) excluded — {string.Join(", ", parts)}" : $"all {Considered} candidate(s) excluded";
    }
}

/// <summary>
/// Pure auto-explore planning: which candidate branch an address should move onto next.
/// </summary>
public static class AutoExplorePlanner
{
    /// <summary>
    /// Plans one <see cref="ExploreDecision"/> per pubkey. Candidates are considered by lowest
    /// score first, then deepest, then oldest, then by parent id. <br />
    /// <c>ancestorChainOf</c> is the address's own parent chain; a candidate whose parent is on
    /// it is skipped. <c>null</c> means every candidate passes this check. <br />
    /// <c>alreadyExploredOf</c> may be <c>null</c>, meaning nothing has been explored yet; a
    /// candidate whose parent is in it is skipped. <br />
    /// No candidate is filtered on score.
    /// </summary>
    public static List<ExploreDecision> Plan(
        IReadOnlyList<string> pubkeyHexes,
        Func<string, IReadOnlyList<ExploreCandidate>> candidatesOf,
        Func<string, IReadOnlySet<ulong>> ancestorChainOf,
        Func<string, IReadOnlySet<ulong>> alreadyExploredOf)
    {
        var decisions = new List<ExploreDecision>();
        if (pubkeyHexes == null || pubkeyHexes.Count == 0)
            return decisions;

        foreach (var pk in pubkeyHexes)
        {
            // A null delegate and a null result both read as no candidates, which gives Considered
            // 0.
            var candidates = candidatesOf?.Invoke(pk) ?? Array.Empty<ExploreCandidate>();
            // A null Depth sorts as -1. Because depth is descending, it comes after every known
            // depth, including 0.
            var ordered = candidates
                .OrderBy(c => c.Score)
                .ThenByDescending(c => c.Depth ?? -1)
                .ThenBy(c => c.Created)
                .ThenBy(c => c.ParentId)
                .ToList();

            var onThisBranch = ancestorChainOf?.Invoke(pk) ?? EmptySet;
            var alreadyExplored = alreadyExploredOf?.Invoke(pk) ?? EmptySet;

            ExploreCandidate chosen = null;
            var excludedAncestor = 0;
            var excludedAlreadyExplored = 0;
            foreach (var c in ordered)
            {
                // The ancestor check runs first. A parent that is both on the branch and already
                // explored counts only as an ancestor.
                if (onThisBranch.Contains(c.ParentId))
                {
                    excludedAncestor++;
                    continue;
                }
                if (alreadyExplored.Contains(c.ParentId))
                {
                    excludedAlreadyExplored++;
                    continue;
                }
                // The ordering makes the first survivor the best one. The loop stops here, so the
                // exclusion counts cover only candidates ranked above the pick.
                chosen = c;
                break;
            }

            // Considered is every ordered candidate, not just those inspected before the pick.
            decisions.Add(new ExploreDecision(pk, chosen, ordered.Count, excludedAncestor, excludedAlreadyExplored));
        }
        return decisions;
    }

    /// <summary>
    /// One set is shared by every call. Nothing here adds to it.
    /// </summary>
    private static readonly IReadOnlySet<ulong> EmptySet = new HashSet<ulong>();
}
