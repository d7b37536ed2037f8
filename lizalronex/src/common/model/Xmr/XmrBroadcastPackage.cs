using System;

namespace li.zalronex.common.model.Xmr
{
    /// <summary>
    /// Is sent from the relay to zalronex comp nodes to broadcast the result/solution
    /// </summary>
    public class XmrBroadcastPackage
    {
        public ulong Height { get; set; }
        public ulong TaskIndex { get; set; }
        public byte[] Result { get; set; }

        public ulong CombinedNonce { get; set; }
        public ulong Reserve1 { get; set; }
        public ulong Reserve0 { get; set; }
        public ulong Reserve2 { get; set; }
        public DateTime Created { get; set; } = DateTime.UtcNow;
    }
}
