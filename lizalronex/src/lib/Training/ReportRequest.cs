using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using System.Collections.Generic;

namespace li.zalronex.lib.Training
{
    public class ReportRequest
        : BaseMessage, IReportRequest
    {
        public ReportRequest(string deviceId) : base(MessageType.ReportRequest)
        {
            DeviceId = deviceId;
        }
        public string DeviceId { get; set; }
        public string? CurrentIdentity{ get; set; }
        public byte[]? PublicKey { get; set; }
        public int? CurrentIts { get; set; }
        public int? Epoch { get; set; }
        public int? Shares { get; set; }
        public int? SharesSubmitted { get; set; }
        public long? Solutions { get; set; }
        public long? SolutionsSubmitted { get; set; }

        public long? SharesInvalid { get; set; }
        public long? SolutionsInvalid { get; set; }

        public string? TrainerVersion { get; set; }
        public Dictionary<TrainerType, string> TrainerVersions { get; set; }
        public Dictionary<TrainerType, double> Hashrates { get; set; }
    }
}
