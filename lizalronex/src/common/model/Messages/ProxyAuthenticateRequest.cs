using li.zalronex.lib.model.Interfaces.Training;
using System.Reflection;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyAuthenticateRequest : BaseMessage
{
    public ProxyAuthenticateRequest() : base(MessageType.ProxyAuthenticateRequest)
    {
    }

    public string Token { get; set; }
    public string DeviceId { get; set; }

    public string Alias { get; set; }

    public string Version { get; set; }
}
