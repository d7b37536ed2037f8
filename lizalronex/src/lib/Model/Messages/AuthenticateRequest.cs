using li.zalronex.lib.model.Interfaces.Training;
using System.Reflection;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class AuthenticateRequest : BaseMessage
{
    public AuthenticateRequest() : base(MessageType.AuthenticateRequest)
    {
    }

    public string Token { get; set; }
    public string DeviceId { get; set; }
    public string PayoutId { get; set; }
    public string Os { get; set; }
    public TrainerType TrainerType { get; set; }

    public bool Pps { get; set; }

    public string Version { get; set; }
    public string Alias { get; set; }
    public string CpuModel { get; set; }
}
