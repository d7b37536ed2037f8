using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.model.Configuration;

public class MiningRandomSeed : BaseMessage
{
    public static readonly MiningRandomSeed Empty = new MiningRandomSeed { Seed = Convert.ToHexString(new byte[32]) };

    public MiningRandomSeed() : base(MessageType.MiningRandomSeed)
    {
    }

    public string Seed { get; set; }
    public int Epoch { get; set; }
}

public class MiningSeedFlushHint : BaseMessage
{
    public MiningSeedFlushHint() : base(MessageType.MiningSeedFlushHint)
    {
    }

    public long Tick { get; set; }
}

public class MiningCurrentTick : BaseMessage
{
    public MiningCurrentTick() : base(MessageType.MiningCurrentTick)
    {
    }

    public long Tick { get; set; }
}
