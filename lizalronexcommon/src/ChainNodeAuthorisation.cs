using System;
using System.Globalization;

namespace li.zalronex.common;

/// <summary>
/// A single-use authorisation to push one node.
/// <para>
/// It names the node by <see cref="JobId"/>, joins it to its parent by <see cref="ParentId"/>
/// and optionally carries the parent's score in <see cref="ParentScore"/>.
/// </para>
/// <para>
/// Wire shape is <c>{JobId}|{ParentId}|{ParentScore}</c>, with the score omitted when there is
/// none. Culture-invariant on both ends, a comma decimal separator would silently corrupt the join.
/// </para>
/// </summary>
public readonly record struct ChainNodeAuthorisation(Guid JobId, ulong ParentId, int? ParentScore = null)
{
    public override string ToString()
    {
        var inv = CultureInfo.InvariantCulture;
        // With score 42 and parent 7 this gives "{guid}|7|42". Without a score it gives
        // "{guid}|7", which TryParse reads back with a null score.
        return ParentScore is int s
            ? string.Create(inv, $"{JobId:D}|{ParentId}|{s}")
            : string.Create(inv, $"{JobId:D}|{ParentId}");
    }

    public static bool TryParse(string raw, out ChainNodeAuthorisation value)
    {
        value = default;
        if (string.IsNullOrWhiteSpace(raw)) return false;

        var parts = raw.Split('|');
        // Two parts means no score. Any other count, such as from an extra pipe, fails.
        if (parts.Length != 2 && parts.Length != 3) return false;
        if (!Guid.TryParse(parts[0], out var jobId)) return false;
        // NumberStyles.None allows only plain digits: no sign, whitespace or separators.
        if (!ulong.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var parentId)) return false;

        int? score = null;
        if (parts.Length == 3)
        {
            // A leading sign is allowed so a negative score parses and then becomes null, instead
            // of failing. A score of 0 or less is written out but reads back as null.
            if (!int.TryParse(parts[2], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var s)) return false;
            // A score that is not positive reads as absence, the same as an omitted one.
            if (s > 0) score = s;
        }
        value = new ChainNodeAuthorisation(jobId, parentId, score);
        return true;
    }
}
