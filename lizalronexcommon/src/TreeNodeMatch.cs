namespace li.zalronex.common
{
    public static class TreeNodeMatch
    {
        /// <summary>
        /// The earliest tick the job could have been submitted at. Falls back to the anchor tick
        /// when the first submission tick is unknown.
        /// </summary>
        public static uint JobFloorTick(int? firstSubmittedTick, int anchorTick)
            => FloorTick(firstSubmittedTick, anchorTick);

        /// <summary>
        /// The lowest tick a candidate may carry and still be ours: the submitted tick, or the
        /// anchor tick when no submitted tick is known, never below zero.
        /// </summary>
        public static uint FloorTick(int? submittedTick, int anchorTick)
            => (uint)Math.Max(0, submittedTick ?? anchorTick);

        /// <summary>
        /// Tick pruning. A candidate whose own tick lies before <paramref name="floorTick"/> cannot
        /// belong to this job. Necessary, not sufficient — two of our own submissions can confirm
        /// in the same tick.
        /// </summary>
        public static bool CouldBeOurs(uint selfTick, uint floorTick) => selfTick >= floorTick;

        /// <summary>
        /// Exact score equality against the validated score. With no score to validate against,
        /// score-match passes through and must not be relied on alone.
        /// </summary>
        public static bool ScoreMatches(uint candidateScore, int? validatedScore)
            => validatedScore is not int expected || (int)candidateScore == expected;

        /// <summary>
        /// True when a candidate could be ours by its tick (<see cref="CouldBeOurs"/>)
        /// and, where a score was validated, its score matches.
        /// </summary>
        public static bool IsOurs(uint selfTick, uint candidateScore, uint floorTick, int? validatedScore)
            => CouldBeOurs(selfTick, floorTick) && ScoreMatches(candidateScore, validatedScore);

        public static Selection Select(IReadOnlyList<Candidate>? childrenOfParent, uint floorTick,
            int? validatedScore, uint jobAnchorTick)
        {
            var total = childrenOfParent?.Count ?? 0;
            if (childrenOfParent is null || total == 0)
                return new Selection(MatchKind.None, null, 0, 0);

            if (validatedScore is int want)
            {
                var byScore = new List<Candidate>();
                foreach (var c in childrenOfParent)
                    if (IsOurs(c.SelfTick, c.Score, floorTick, want))
                        byScore.Add(c);

                if (byScore.Count == 0)
                    return new Selection(MatchKind.None, null, 0, total);

                if (byScore.Count == 1)
                    return new Selection(MatchKind.ByScore, byScore[0], byScore.Count, total);

                // More than one node under the parent shares the score: only the one confirmed in
                // the job's anchor tick is taken; if that's also ambiguous we cannot resolve it.
                var inAnchor = byScore.FindAll(c => c.AnchorTick == jobAnchorTick);
                return inAnchor.Count == 1
                    ? new Selection(MatchKind.ByScore, inAnchor[0], byScore.Count, total)
                    : new Selection(MatchKind.Ambiguous, null, byScore.Count, total);
            }

            Candidate? best = null;
            var matched = 0;
            foreach (var c in childrenOfParent)
            {
                if (!CouldBeOurs(c.SelfTick, floorTick)) continue;
                matched++;
                if (best is null) { best = c; continue; }
                var earlier = c.AnchorTick != jobAnchorTick ? 1 : 0;
                var bestEarlier = best.Value.AnchorTick != jobAnchorTick ? 1 : 0;
                if ((earlier, c.Score).CompareTo((bestEarlier, best.Value.Score)) < 0) best = c;
            }
            return best is null
                ? new Selection(MatchKind.None, null, 0, total)
                : new Selection(MatchKind.ByRecency, best, matched, total);
        }

        public readonly record struct Candidate(ulong Id, uint SelfTick, uint Score, uint AnchorTick);

        public readonly record struct Selection(MatchKind Kind, Candidate? Node, int Matched, int Total)
        {
            /// <summary>Only <see cref="MatchKind.ByScore"/> is proof; <see cref="MatchKind.ByRecency"/> is a guess among our own nodes.</summary>
            public bool Ok => Node is not null && Kind is MatchKind.ByScore or MatchKind.ByRecency;
        }

        public enum MatchKind { None, ByScore, ByRecency, Ambiguous }
    }
}
