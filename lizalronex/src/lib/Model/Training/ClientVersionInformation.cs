/*
 * Record of an OS, a version, an update script and a creation time.
 */
using System;

namespace li.zalronex.lib.model.Training;

public class ClientVersionInformation
{
    public string? Os { get; set; }
    public string? Version { get; set; }
    public string? UpdateScript { get; set; }
    public DateTime Created { get; set; }
}
