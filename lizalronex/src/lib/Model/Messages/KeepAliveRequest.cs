using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class KeepAliveRequest : BaseMessage
    {
        public KeepAliveRequest() : base(MessageType.KeepAliveRequest)
        {
        }
    }
}
