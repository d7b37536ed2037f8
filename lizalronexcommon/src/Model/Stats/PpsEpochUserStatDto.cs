namespace li.zalronex.common.Model.Stats
{
    public class PpsEpochUserStatDto
    {
        public Guid UserId { get; set; }
        /// <summary>
        /// Number of valid pps shares
        /// </summary>
        public ulong Shares { get; set; }
        /// <summary>
        /// Number of invalid pps shares
        /// </summary>
        public ulong InvalidShares { get; set; }
        /// <summary>
        /// PPS Solutions of user (one decimal place)
        /// This value multiplied with the user reward, delivers the effort to send the solutions to to the node
        /// </summary>
        public double Solutions { get; set; }
        /// <summary>
        /// Pps solutions inside the archive, meaning the real solutions so far this epoch
        /// </summary>
        public ulong RealSolutions { get; set; }
        /// <summary>
        /// Epoch to which the solutions belong to
        /// </summary>
        public int Epoch { get; set; }

    }
}
