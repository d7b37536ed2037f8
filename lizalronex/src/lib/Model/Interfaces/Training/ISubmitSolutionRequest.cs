using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace li.zalronex.lib.model.Interfaces.Training
{
    /// <summary>
    /// Is sent from Miner/Trainer to Pool to send the actual solution as well as mining performance.
    /// </summary>
    public interface ISubmitSolutionRequest
    {
        string DeviceId { get; set; }
        int Epoch { get; set; }
        byte[] PublicKey { get; set; }
        byte[] Solution { get; set; }

        //This is the seed for the next round. If Pool does not verify the result, the miner goes back to this seed.
        //Otherwise, the miner takes the new seed from the verified task sent to it
        byte[] RandomMiningSeed { get; set; }

        /// <summary>
        /// Gets the stats data. If you are changing (Or deleting) this method you need to handle the repackaging on the Pool Backend yourself.
        /// </summary>
        /// <returns></returns>
        public byte[] GetStatsData()
        {
            return new List<byte>()
                        .Concat(PublicKey)
                        .Concat(Solution)
                        .Concat(RandomMiningSeed)
                        .ToArray();
        }

        /// <summary>
        /// Gets the MD5 hash of PublicKey+Solution+RandomMiningSeed
        /// </summary>
        /// <returns></returns>
        public byte[] GetMd5Hash()
        {
            using MD5 stats_verify = MD5.Create();
            return stats_verify.ComputeHash(GetStatsData());
        }

        /// <summary>
        /// values here are deprecated. Pools can no longer verify these
        /// </summary>
        [Obsolete]
        double? SecondsToScorePoint { get; set; }
        [Obsolete]
        int? IterationsPerSeoncForScorePoint { get; set; }
        [Obsolete]
        int? Score { get; set; }
    }
}
