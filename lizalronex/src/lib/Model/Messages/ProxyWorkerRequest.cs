using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class ProxyWorkerRequest : BaseMessage
    {
        public ProxyWorkerRequest() : base(MessageType.ProxyWorkerRequest)
        {
        }
    }
}
