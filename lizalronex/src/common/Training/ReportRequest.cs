using li.zalronex.common.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Training;

public class ReportRequest : BaseMessage, IReportRequest
{
    public ReportRequest(string deviceId) : base(MessageType.ReportRequest)
    {
        DeviceId = deviceId;
    }

    public string DeviceId { get; set; }

    public string CurrentIdentity { get; set; }
    public byte[] PublicKey { get; set; }
    public int? CurrentIts { get; set; }
    public int? Epoch { get; set; }

    public int? Shares { get; set; }
    public int? SharesSubmitted { get; set; }
    public int? Solutions { get; set; }
    public int? SolutionsSubmitted { get; set; }
    public int? SharesInvalid { get; set; }
    public int? SolutionsInvalid { get; set; }

    public string TrainerVersion { get; set; }
    public Dictionary<TrainerType, string> TrainerVersions { get; set; }
    public Dictionary<TrainerType, double> Hashrates { get; set; }
}
