using li.zalronex.lib.model.Interfaces.Training;

namespace li.zalronex.common.Training;

public class CheckUpdateResponse : ICheckUpdateResponse
{
    public string Version { get; set; }
    public byte[] UpdateScript { get; set; }
}
