using System;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

/// <summary>
/// The Chain Type of the node
/// </summary>
public enum ChainType
{
    /// <summary>
    /// For zalronex mining
    /// </summary>
    ZALRONEX = 0,

    /// <summary>
    /// For idling zalronex mining
    /// </summary>
    QUBICIDLE = 1
}
