using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.Training
{
    public class ClientVersionCheckRequest : BaseMessage
    {
        public ClientVersionCheckRequest() : base(MessageType.ClientVersionCheckRequest)
        {
        }

        public string Os { get; set; }
        public string ClientVersion { get; set; }
    }
}
