namespace li.zalronex.common.Model.Archive
{
    public class ArchiveUserStatsDto
    {
        public string UserId { get; set; }
        public string? SubUser { get; set; }
        public int Shares { get; set; }
        public int Solutions { get; set; }
        public int InvalidShares { get; set; }
        public int ObsoleteShares { get; set; }
        public int PpsShares { get; set; }
        public int PpsSolutions { get; set; }
        /// <summary>
        /// Counted solutions of the user which are solutions and not pps solutions
        /// </summary>
        public int CountedSolutions { get; set; }
        /// <summary>
        /// Due to new code, we have now also XMR shares. 
        /// This  is important for pps score calculation.
        /// We calc pps score only on xmr shares.
        /// </summary>
        public int XmrShares { get; set; }
        /// <summary>
        /// Just in case we have invalid hmr shares, we store them also instead of droping them.
        /// For pps score calculation these values are not important.
        /// </summary>
        public int InvalidXmrShares { get; set; }

        /// <summary>
        /// Valid Dogecoin shares.
        /// </summary>
        public int DogeShares { get; set; }
        /// <summary>
        /// Invalid Dogecoin shares.
        /// </summary>
        public int InvalidDogeShares { get; set; }
        /// <summary>
        /// Upstream Dogecoin solutions contributed by the user's valid Doge shares.
        /// </summary>
        public int DogeUpstreamSolutions { get; set; }
        /// <summary>
        /// Sum of the Dogecoin share diffs over the user's valid Doge shares.
        /// </summary>
        public long DogeTotalDiff { get; set; }

        public List<WorkerStatsDto>? WorkerStats { get; set; }
    }
}
