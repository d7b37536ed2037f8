using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public abstract class BaseMessage : IBaseMessage
{
    public BaseMessage(MessageType t)
    {
        MessageType = t;
    }

    public MessageType MessageType { get; set; }
}
