using System;
using System.Collections.Generic;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface ITrainerResponse
{
    /// <summary>
    /// Deprecated from v0.8.x
    /// true: wait with the task for a while
    /// false: task is available
    /// </summary>
    bool ServiceFlag { get; set; }

    /// <summary>
    /// Additional flags com from the coordinator,e.g. if the fullnodes are refreshing
    /// </summary>
    List<string>? Flags { get; set; }

    /// <summary>
    /// MD5 hash of the data part for download validation
    /// </summary>
    byte[]? Hash { get; set; }

    /// <summary>
    /// A colon-separated scheme of the data or url. Only used for compatibility from v0.8.x and v0.9.x milestone
    /// </summary>
    byte[]? CallScheme { get; set; }

    /// <summary>
    /// Deprecated from v0.8.x
    /// must be a compressed version of the data part
    /// </summary>
    bool IsCompressed { get; set; }

    /// <summary>
    /// Deprecated from v0.8.x - the data part is contains an Url where to download the binary specified in the callscheeme
    /// </summary>
    bool IsUrl { get; set; }

    /// <summary>
    /// The data part contain a new mining state serialized by ReflectionCallScheme. All outputs are also transparently sent to the proxy for reporting.
    /// </summary>
    byte[]? Data { get; set; }

    /// <summary>
    /// The current epoch of the coordinator used for this requested type
    /// </summary>
    long Epoch { get; set; }

    /// <summary>
    /// The shares threshold - only deprecated v0.9.x trainer use this optimization
    /// </summary>
    int Threshold { get; set; }

    /// <summary>
    /// The random seed as part for a minig data public key.
    /// </summary>
    byte[]? RandomSeed { get; set; }
}
