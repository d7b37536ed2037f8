using System;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface ITrainerRequest
{
    /// <summary>
    /// In lower camelcase, e.g. 'windows', 'linux', 'osx'
    /// </summary>
    string? Os  { get; set;  }

    /// <summary>
    /// The type of the trainer to search on
    /// </summary>
    TrainerType Type { get; set; }

    /// <summary>
    /// The variant of the trainer to search on, currently only selected on browsers,
    /// other trainer use the default trainer (like amd, gpu with cuda - optimized cards, CpuToGpu)
    /// </summary>
    string? Variant { get; set; }

    /// <summary>
    /// The version of the client used, e.g. gpu 1.4.0.20
    /// </summary>
    string? ClientVersion { get; set; }
}
