using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public abstract class BaseMessage : IBaseMessage
    {
        /// <summary>
        /// Bump this when the wire layout changes in a non-backwards-compat way. 
        /// 
        /// Default 0 = current layout.
        /// </summary>
        public int MessageVersion { get; set; }

        public BaseMessage(MessageType t, int messageVersion = 0)
        {
            MessageType = t;
            MessageVersion = messageVersion;
        }
        public MessageType MessageType { get; set; }
    }
}
