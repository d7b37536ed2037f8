using li.zalronex.common.model.Zalronex;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class CustomMiningTaskMessage : BaseMessage, ICustomMiningTask
{
    public CustomMiningTaskMessage() : base(MessageType.CustomMiningTask)
    {
    }

    public CustomMiningTaskMessage(CustomMiningTaskPayloadV2 job) : base(MessageType.CustomMiningTask)
    {
        Job = job;
    }

    public CustomMiningTaskPayloadV2 Job { get; set; }
}
