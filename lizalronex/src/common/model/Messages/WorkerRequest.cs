using li.zalronex.lib.model.Interfaces.Training;
using System.Reflection;
using li.zalronex.common.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class WorkerRequest : BaseMessage
{
    public WorkerRequest(Dictionary<TrainerType, byte[]> types) : base(MessageType.WorkerRequest)
    {
        TrainerTypes = types;
    }

    public WorkerRequest() : base(MessageType.WorkerRequest)
    {
    }

    public Dictionary<TrainerType, byte[]> TrainerTypes { get; set; }
}
