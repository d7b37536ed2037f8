using li.zalronex.common.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.Training;

public class TrainerResponse : BaseMessage, ITrainerResponse
{
    public TrainerResponse() : base(MessageType.WorkerResponse)
    {

    }
    public TrainerType TrainerType { get; set; }
    public bool ServiceFlag { get; set; }
    public List<string> Flags { get; set; }
    public byte[] Hash { get; set; }
    public byte[] CallScheme { get; set; }
    public bool IsCompressed { get; set; }
    public bool IsUrl { get; set; }
    public byte[] Data { get; set; }
    public long Epoch { get; set; }
    public int Threshold { get; set; }
    public byte[] RandomSeed { get; set; }
}
