using System;
using System.Collections.Generic;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface ITrainerRegisterRequest
{
    public enum Feature
    {
        AVX512,
        WINE,
        LINUX,
        WINDOWS,
        OSX,
        ARM,
        SKYLAKE,
        AVX2
    }

    /// <summary>
    /// The device id of a trainer client. The device id should be a unique random generated guid.
    /// </summary>
    string DeviceId { get; set; }

    /// <summary>
    /// The chosen miner alias of the trainer must be unique for a user
    /// </summary>
    string Alias { get; set; }

    /// <summary>
    /// The current version of the trainer
    /// </summary>
    string? Version { get; set; }

    /// <summary>
    /// A list of detected features/capabilies of the trainer/system
    /// </summary>
    List<Feature>? Features { get; set; }

    /// <summary>
    /// A list of performed hw info checks, e.g. cpuinfo, gpu, rendering info
    /// </summary>
    Dictionary<string, string>? HwInfo { get; set; }

    /// <summary>
    /// nonce as a byte array with 256 length
    /// </summary>
    byte[]? Nonce { get; set; }
}
