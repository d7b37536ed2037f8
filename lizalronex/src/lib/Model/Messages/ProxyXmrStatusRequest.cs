using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyXmrStatusRequest : BaseMessage
{
    public ProxyXmrStatusRequest() : base(MessageType.ProxyXmrStatusRequest)
    {
    }

    public string Token { get; set; }
}
