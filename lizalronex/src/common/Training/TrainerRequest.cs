using li.zalronex.lib.model.Interfaces.Training;

namespace li.zalronex.common.Training;

public class TrainerRequest : ITrainerRequest
{
    public string Os { get; set; }
    public TrainerType Type { get; set; }
    public string Variant { get; set; }
    public string ClientVersion { get; set; }
}
