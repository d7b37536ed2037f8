using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Model.Messages;

public class BaseMessageImpl : BaseMessage
{
    public BaseMessageImpl() : base(MessageType.None)
    {

    }
}
