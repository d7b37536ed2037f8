using li.zalronex.lib.model.Interfaces;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface IReportResponse
{
    /// <summary>
    /// The current epoch the worker currently should work at.
    /// </summary>
    int Epoch { get; set; }

    /// <summary>
    /// There is a new task, a new epoch available for this worker.
    /// </summary>
    bool HasNewTask { get; set; }

    /// <summary>
    /// The optional attached information for a minimum interval time where the ReportRequest should not exceed.
    /// The milliseconds are only a suggestion for a trainer client.
    /// </summary>
    int? MinPingInterval { get; set; }
}
