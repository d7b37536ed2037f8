namespace li.zalronex.common;

/// <summary>
/// Counts duplicate <b>score</b> submissions. Two or more <b>scores</b> form a
/// duplicate when they share all of these:
/// <list type="bullet">
///   <item>the same miner (user and public key),</item>
///   <item>the same <b>parent</b>,</item>
///   <item>the same score value,</item>
///   <item>a timestamp in the same one-minute <b>bucket</b>.</item>
/// </list>
/// Shares whose score could not be read are not counted.
/// </summary>
public static class ScoreWindowDuplicateRule
{
    /// <summary>
    /// The bucket width in seconds: exactly one minute.
    /// </summary>
    public static int WindowSeconds => 60;

    /// <summary>The epoch the bucket counts from. The absolute instant is irrelevant.</summary>
    public static readonly DateTime BucketOrigin = new(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>The bucket a <b>score stamp</b> falls in. Floored, so instants before the origin round down.</summary>
    public static long BucketOf(DateTime whenUtc)
    {
        var seconds = (long)Math.Floor((whenUtc - BucketOrigin).TotalSeconds);
        return seconds < 0 ? (seconds - WindowSeconds + 1) / WindowSeconds : seconds / WindowSeconds;
    }

    /// <summary>
    /// One <b>score</b> submission: who wrote it, under which <b>parent</b>, its
    /// value and <b>when</b> it was stamped.
    /// </summary>
    /// <param name="UserId">Who submitted it.</param>
    /// <param name="PublicKeyHex">The submitter's public key as hex.</param>
    /// <param name="ParentId">The <b>parent</b> it was graded against.</param>
    /// <param name="Score">The <b>score</b>, or null when it could not be read; such shares are not counted.</param>
    /// <param name="WhenUtc">When the <b>score</b> was stamped.</param>
    public readonly record struct Share(
        string UserId, string PublicKeyHex, ulong ParentId, int? Score, DateTime WhenUtc);

    /// <summary>What <see cref="Evaluate"/> counted over a share set.</summary>
    /// <param name="TotalScoredShares">Shares that carried a readable <b>score</b>.</param>
    /// <param name="DuplicateShares">
    /// Shares beyond the first in each bucket: (size &minus; 1) per bucket.
    /// </param>
    /// <param name="OffendingWindows">Buckets where those duplicates occurred.</param>
    /// <param name="MaxInWindow">Size of the largest same-miner same-parent bucket.</param>
    public readonly record struct Result(
        long TotalScoredShares, long DuplicateShares, long OffendingWindows, long MaxInWindow)
    {
        /// <summary>DuplicateShares / TotalScoredShares, or 0 when nothing was scored.</summary>
        public double DuplicateRatio =>
            TotalScoredShares > 0 ? (double)DuplicateShares / TotalScoredShares : 0;

        /// <summary>True when no two same-miner <b>scores</b> under one <b>parent</b>
        /// shared a <b>bucket</b>.</summary>
        public bool Clean => DuplicateShares == 0;
    }

    /// <summary>
    /// Runs the rule over a set of <b>score</b> submissions.
    ///
    /// <para>Each <b>bucket</b> is counted on its own, so only shares inside the
    /// same <b>minute</b> count as duplicates of each other.</para>
    /// </summary>
    public static Result Evaluate(IEnumerable<Share> shares)
    {
        var counts = new Dictionary<(string User, string Pubkey, ulong Parent, int Score, long Bucket), long>();
        long total = 0;
        foreach (var s in shares)
        {
            if (s.Score is not { } score) continue;

            total++;
            var key = (s.UserId, s.PublicKeyHex, s.ParentId, score, BucketOf(s.WhenUtc));
            counts[key] = counts.TryGetValue(key, out var n) ? n + 1 : 1;
        }

        long duplicates = 0, windows = 0, maxInWindow = 0;
        foreach (var n in counts.Values)
        {
            if (n > 1) { duplicates += n - 1; windows++; }
            if (n > maxInWindow) maxInWindow = n;
        }

        return new Result(total, duplicates, windows, maxInWindow);
    }
}
