/*
 * Statistics reported for one worker device: identity fields, trainer type and versions, hashrate,
 * and unsigned share and solution counters, including XMR shares and the hardware models.
 */
using System;
using System.Collections.Generic;
using li.zalronex.lib.model.Interfaces.Training;

namespace li.zalronex.lib.model.Interfaces;

public interface IWorkerStatProvider
{
    Guid? UserId { get; set; }
    string DeviceId { get; set; }
    string Os { get; set; }
    string Version { get; set; }
    bool Pps { get; set; }
    bool IsLiveConnection { get; set; }
    string Alias { get; set; }
    TrainerType TrainerType { get; set; }
    string Type { get; set; }
    /// <summary>
    /// A single unsigned hashrate, separate from the per-trainer-type double values in Hashrates.
    /// </summary>
    uint Hashrate { get; set; }
    uint Shares { get; set; }
    uint SharesSubmitted { get; set; }
    uint SharesInvalid { get; set; }
    uint Solutions { get; set; }
    uint SolutionsSubmitted { get; set; }
    uint SolutionsInvalid { get; set; }
    /// <summary>
    /// Nullable maps keyed by TrainerType, so a device can report a separate version and hashrate
    /// for each trainer type.
    /// </summary>
    Dictionary<TrainerType, string>? TrainerVersions { get; set; }
    Dictionary<TrainerType, double>? Hashrates { get; set; }
    string? TrainerVersion { get; set; }
    string? SubUserId { get; set; }
    uint OutdatedSolutionShares { get; set; }
    // XMR fields
    uint XmrShares { get; set; }
    // Hardware info from training client
    string? CpuModel { get; set; }
    string? GpuModel { get; set; }
}
