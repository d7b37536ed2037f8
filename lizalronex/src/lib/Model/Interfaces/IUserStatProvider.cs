/*
 * Aggregate statistics for one user: epoch, share, solution and invalid counters, XMR counters,
 * and the list of per-worker stats.
 */
using System;
using System.Collections.Generic;

namespace li.zalronex.lib.model.Interfaces;

public interface IUserStatProvider
{
    int Epoch { get; set; }
    Guid? UserId { get; set; }
    /// <summary>
    /// Get-only, unlike the other counters, so callers of the interface cannot assign it.
    /// </summary>
    int ActiveConnections { get; }
    int TotalShares { get; set; }
    int PpsShares { get; set; }
    int TotalSolutions { get; set; }
    int InvalidShares { get; set; }
    List<IWorkerStat> Workers { get; set; }
    // XMR fields
    int XmrShares { get; set; }
    int InvalidXmrShares { get; set; }
}
