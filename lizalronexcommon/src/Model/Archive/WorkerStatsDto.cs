namespace li.zalronex.common.Model.Archive
{
    public class WorkerStatsDto
    {
        /// <summary>
        /// Epoch of the share
        /// </summary>
        public int Epoch { get; set; }
        /// <summary>
        /// Userid of the worker
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Worker device ID
        /// </summary>
        public string DeviceId { get; set; }
        /// <summary>
        /// Number of Monero shares
        /// </summary>
        public int NumberOfXmrShares { get; set; }
        /// <summary>
        /// Number of Dogecoin shares
        /// </summary>
        public int NumberOfDogeShares { get; set; }
    }
}
