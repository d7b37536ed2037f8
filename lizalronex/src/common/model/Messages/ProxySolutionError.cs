using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxySolutionError : BaseMessage
{
    public ProxySolutionError() : base(MessageType.ProxySolutionSubmit)
    {
    }

    public string Message { get; set; }
    public byte[] Solution { get; set; }
}
