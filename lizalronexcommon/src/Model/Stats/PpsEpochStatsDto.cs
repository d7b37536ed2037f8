namespace li.zalronex.common.Model.Stats
{
    public class PpsEpochStatsDto
    {
        /// <summary>
        /// Epoch
        /// </summary>
        public int Epoch { get; set; }
        /// <summary>
        /// Share solutions: all solutions minus the real solutions.
        /// </summary>
        public int ShareSolutions => TotalSolutions - RealSolutions;
        /// <summary>
        /// Total solutions: this count contains all solutions. These are the real and the share solutions.
        /// TotalSolutions > solutions
        /// </summary>
        public int TotalSolutions { get; set; }
        /// <summary>
        /// This count contains only real solutions
        /// </summary>
        public int RealSolutions { get; set; }
        /// <summary>
        /// Total shares: Real shares (no solutions) + InvalidShares + ValidShares (+ obsolete shares)
        /// </summary>
        public int TotalShares { get; set; }
        /// <summary>
        /// Shares with duplicates or low difficulty (for XMR)
        /// </summary>
        public int InvalidShares { get; set; }
        /// <summary>
        /// This count contains all PPS shares: shares with difficulty >= ppsThreshold
        /// These shares are also counted as TotalShare or TotalSolutions.
        /// ppsShares <= TotalSolutions
        /// ppsShares <= TotalShares
        /// </summary>
        public int PpsShares { get; set; }
        /// <summary>
        /// The sum of the user solutions above the share solutions.
        /// </summary>
        public double SolutionOverpay => UserStats.Sum(s => s.Solutions) - ShareSolutions;
        /// <summary>
        /// Sum of the pps shares of all users.
        /// </summary>
        public double TotalUserShares => (double)UserStats.Sum(s => (decimal)s.Shares);
        /// <summary>
        /// This list contains all pps share for each user.
        /// We use this list to calculate the solutions and the overpay for each user
        /// </summary>
        public List<PpsEpochUserStatDto> UserStats { get; set; }
    }
}
