/*
 * Per-worker stats extended with a creation time and an optional last-update time.
 */
using System;

namespace li.zalronex.lib.model.Interfaces;

public interface IWorkerStat : IWorkerStatProvider
{
    DateTime Created { get; set; }
    DateTime? Updated { get; set; }
}
