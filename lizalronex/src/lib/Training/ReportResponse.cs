using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;

namespace li.zalronex.lib.Training
{
    public class ReportResponse
        : BaseMessage, IReportResponse
    {
        public ReportResponse() : base(MessageType.ReportResponse)
        {
        }
        public int Epoch { get; set; }
        public bool HasNewTask { get; set; }
        public int? MinPingInterval { get; set; }
    }
}
