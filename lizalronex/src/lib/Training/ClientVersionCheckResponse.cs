using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.Training
{
    public class ClientVersionCheckResponse
        : BaseMessage
    {
        public ClientVersionCheckResponse() : base(MessageType.ClientVersionCheckResponse)
        {
        }

        public string Os { get; set; }
        public string ClientVersion { get; set; }
        public string UpdateScript { get; set; }
    }
}
