using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class ProxyTargetSeedsRequest : BaseMessage
    {
        public ProxyTargetSeedsRequest() : base(MessageType.ProxyTargetSeedsRequest)
        {
        }
        public int TargetSeedBuffer { get; set; }
        public string Token { get; set; }
    }
}
