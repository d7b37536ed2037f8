/*
 * Flat data snapshot of server status: client and user counts, time of the last status update,
 * share counters by outcome, broadcast figures, difficulty values and a hashrate, with no behavior
 * of its own.
 */
using System;

namespace li.zalronex.common.model.Xmr
{
    public class XmrStratumStatusDto
    {
        public long Clients { get; set; }
        public long Users { get; set; }
        public DateTime LastXmrStatusUpdate { get; set; }
        public long AcceptedSharesCounter { get; set; }
        public long DoubleOldTaskCounter { get; set; }
        public long InvalidCounter { get; set; }
        public long ToLateCounter { get; set; }
        /// <summary>
        /// These two broadcast counts are unsigned, unlike the other counters, so assigning them
        /// from signed values needs an explicit cast.
        /// </summary>
        public ulong NumberOfBroadcastedShares { get; set; }
        public ulong NumberOfNotBroadcastedShares { get; set; }
        public long BroadcastQueueLength { get; set; }
        public long DuplicateCounter { get; set; }
        public long PoolDifficulty { get; set; }
        public long UpstreamPoolDifficulty { get; set; }
        public long UpstreamPoolAcceptedCounter { get; set; }
        public long LowDiffCounter { get; set; }
        public double PoolHashrate { get; set; }
    }
}
