using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class ComputorListRequest : BaseMessage
    {
        public ComputorListRequest() : base(MessageType.ComputorListRequest)
        {
        }
        
        /// <summary>
        /// Optional epoch. If null, server uses current epoch from network.
        /// </summary>
        public int? Epoch { get; set; }
    }
}
