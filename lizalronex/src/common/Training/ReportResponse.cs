using li.zalronex.common.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Training;

public class ReportResponse : BaseMessage, IReportResponse
{
    public ReportResponse() : base(MessageType.ReportResponse)
    {

    }

    public int Epoch { get; set; }
    public bool HasNewTask { get; set; }
    public int? MinPingInterval { get; set; }
}
