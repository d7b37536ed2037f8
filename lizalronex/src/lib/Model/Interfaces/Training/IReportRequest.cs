using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface IReportRequest
{
    /// <summary>
    /// The device id of a trainer client. The device id should be a unique random generated guid.
    /// </summary>
    string DeviceId { get; set; }

    /// <summary>
    /// Reporting the name of the public identity currently searching/working on.
    /// </summary>
    string? CurrentIdentity { get; set; }

    /// <summary>
    /// Reporting the last found identity of the worker.
    /// </summary>
    byte[]? PublicKey { get; set; }

    /// <summary>
    /// Iteration per second currently reached.
    /// </summary>
    int? CurrentIts { get; set; }

    /// <summary>
    /// The current epoch current working at
    /// </summary>
    int? Epoch { get; set; }

    /// <summary>
    /// deprecated from v0.8.x
    /// </summary>
    int? Shares { get; set; }

    /// <summary>
    /// If use the treebundle submit feature, the number of micro shares currently mined and submitted since the last report.
    /// </summary>
    int? SharesSubmitted { get; set; }
    
    string TrainerVersion { get; set; }
}
