using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using System;
using System.Collections.Generic;

namespace li.zalronex.lib.Model.Messages;

public sealed class AntColonyParentRequest : BaseMessage
{
    public AntColonyParentRequest() : base(MessageType.AntColonyParentRequest)
    {
    }

    public int Epoch { get; set; }
    public ulong ParentId { get; set; }
}

public sealed class AntColonyParentResponse : BaseMessage
{
    public AntColonyParentResponse() : base(MessageType.AntColonyParentResponse)
    {
    }

    public int Epoch { get; set; }
    public ulong ParentId { get; set; }
    public bool Found { get; set; }
    public int Score { get; set; }
    public byte[] PublicKey { get; set; } = Array.Empty<byte>();
    public byte[] InitLut { get; set; } = Array.Empty<byte>();
}

public sealed class AntColonyMiningInfoUpdate : BaseMessage
{
    public AntColonyMiningInfoUpdate() : base(MessageType.AntColonyMiningInfoUpdate)
    {
    }

    public int Epoch { get; set; }
    public uint AnchorTickNumber { get; set; }
    public ulong ParentId { get; set; }
    public byte[] MiningSeed { get; set; } = Array.Empty<byte>();
    public byte[] PublicKey { get; set; } = Array.Empty<byte>();
    public byte[] AnchorTickDigest { get; set; } = Array.Empty<byte>();

    public uint? K { get; set; }

    public byte[] Magic { get; set; } = Array.Empty<byte>();
    public byte[] InitLut { get; set; } = Array.Empty<byte>();

    public uint? L { get; set; }
}

public sealed class AntColonyMinerConfigUpdate : BaseMessage
{
    public AntColonyMinerConfigUpdate() : base(MessageType.AntColonyMinerConfigUpdate)
    {
    }

    public uint AllowToUseL { get; set; } = 10;

    public uint AllowToUseK { get; set; }

}

public sealed class AntColonyParentAssignment : BaseMessage
{
    public AntColonyParentAssignment() : base(MessageType.AntColonyParentAssignment)
    {
    }

    public int Epoch { get; set; }
    public byte[] PublicKey { get; set; } = Array.Empty<byte>();
    public List<ulong> ParentIds { get; set; } = new();
}

public sealed class SolutionSubmitRejected : BaseMessage
{
    public SolutionSubmitRejected() : base(MessageType.SolutionSubmitRejected)
    {
    }

    public int Epoch { get; set; }
    public string Reason { get; set; } = string.Empty;
    public byte[] Nonce { get; set; } = Array.Empty<byte>();
}

public sealed class AntColonyMiningInfoRequest : BaseMessage
{
    public AntColonyMiningInfoRequest() : base(MessageType.AntColonyMiningInfoRequest)
    {
    }

    public int Epoch { get; set; }
    public byte[] PublicKey { get; set; } = Array.Empty<byte>();
}

public sealed class AntColonyAwaitParentUpdate : BaseMessage
{
    public AntColonyAwaitParentUpdate() : base(MessageType.AntColonyAwaitParentUpdate)
    {
    }

    public int Epoch { get; set; }
    public byte[] PublicKey { get; set; } = Array.Empty<byte>();
    public bool Paused { get; set; }
}
