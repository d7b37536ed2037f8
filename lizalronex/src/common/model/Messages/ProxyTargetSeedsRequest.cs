using li.zalronex.common.Model.Messages;
using System.Reflection;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyTargetSeedsRequest : BaseMessage
{
    public ProxyTargetSeedsRequest() : base(MessageType.ProxyTargetSeedsRequest)
    {
    }

    public int TargetSeedBuffer { get; set; }

    public string Token { get; set; }
}
