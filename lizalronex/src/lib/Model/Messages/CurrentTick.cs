using li.zalronex.lib.model.Interfaces.Messaging;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class CurrentTick : BaseMessage
    {
        public CurrentTick() : base(MessageType.CurrentTick)
        {
        }

        public CurrentTick(long tick) : base(MessageType.CurrentTick) { 
            Tick = tick;
        }
        public long Tick { get; set; }
    }
}
