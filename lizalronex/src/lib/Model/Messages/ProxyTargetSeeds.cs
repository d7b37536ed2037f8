/*
 * Message mapping string keys to seed byte arrays. Both constructors tag it
 * ProxyTargetSeedsResponse, and only the seeded one sets TargetSeeds.
 */
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using System.Collections.Generic;
using System.Reflection;

namespace li.zalronex.lib.model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class ProxyTargetSeeds : BaseMessage
{
    public ProxyTargetSeeds() : base(MessageType.ProxyTargetSeedsResponse) { }

    public ProxyTargetSeeds(Dictionary<string, byte[]> seeds) : base(MessageType.ProxyTargetSeedsResponse)
    {
        this.TargetSeeds = seeds;
    }

    public Dictionary<string, byte[]> TargetSeeds { get; set; }
}
