using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using System.Collections.Generic;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class ProxyAuthenticateRequest : BaseMessage
    {
        public ProxyAuthenticateRequest() : base(MessageType.ProxyAuthenticateRequest)
        {
        }
        public string Token { get; set; }
        public string? DeviceId { get; set; }
        public string? Alias { get; set; }
        public string? Version { get; set; }
        public string? AppId { get; set; }
        public Dictionary<string, bool> Events { get; set; }
    }
}
