/*
 * Update-check reply carrying an optional version and an update script as raw bytes.
 */
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Interfaces.Training;

public interface ICheckUpdateResponse
{
    string? Version { get; set; }

    byte[] UpdateScript { get; set; }
}
