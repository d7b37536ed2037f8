using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.Training
{
    public class SubmitSolutionRequest : BaseMessage, ISubmitSolutionRequest
    {
        public const int ScoreAwareMessageVersion = 1;

        public byte[] RandomMiningSeed { get; set; } = Array.Empty<byte>();
        public SubmitSolutionRequest() : base(MessageType.SolutionSubmitRequest)
        {
        }
        public SubmitSolutionRequest(string deviceId) : base(MessageType.SolutionSubmitRequest)
        {
            DeviceId = deviceId;
        }
        public DateTime? LocalCreatedDate { get; set; }
        public string DeviceId { get; set; }
        public int Epoch { get; set; }
        public byte[] PublicKey { get; set; }
        public byte[] Solution { get; set; }
        public ulong? ParentId { get; set; }

        /// <summary>
        /// Optional tick digest for binding the solution to the current network tick.
        /// </summary>
        public byte[]? AnchorTickDigest { get; set; }

        /// <summary>
        /// Deprecated compatibility field.
        /// </summary>
        [Obsolete]
        public double? SecondsToScorePoint { get; set; }

        /// <summary>
        /// Deprecated compatibility field.
        /// </summary>
        [Obsolete]
        public int? IterationsPerSeoncForScorePoint { get; set; }

        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public int? Score { get; set; }

        public byte[] GetStatsData()
        {
            return PublicKey.Concat(Solution).Concat(RandomMiningSeed).ToArray();
        }
        public byte[] GetMd5Hash()
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(PublicKey.Concat(Solution).Concat(RandomMiningSeed).ToArray());
            }
        }
    }
}
