/*
 * Request and response pairs for two exchanges. One sends a public key and gets back nullable
 * scores, a target and two flags. The other sends no fields and gets back epoch, tick, digest, age
 * and a registered flag. Each constructor passes its own MessageType to BaseMessage.
 */
#nullable enable
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.Model.Messages;

public sealed class AddressInfoRequest : BaseMessage
{
    public AddressInfoRequest() : base(MessageType.AddressInfoRequest) { }
    public string Pubkey { get; set; } = string.Empty;
}

public sealed class AddressInfoResponse : BaseMessage
{
    public AddressInfoResponse() : base(MessageType.AddressInfoResponse) { }
    public string Pubkey { get; set; } = string.Empty;
    /// <summary>
    /// Nullable scores let a response tell a missing score apart from a score of zero.
    /// </summary>
    public int? BestScore { get; set; }
    public int? OnChainScore { get; set; }
    public int? TargetScore { get; set; }
    public bool TargetReached { get; set; }
    public bool Eligible { get; set; }
}

public sealed class FreshAnchorRequest : BaseMessage
{
    public FreshAnchorRequest() : base(MessageType.FreshAnchorRequest) { }
}

public sealed class FreshAnchorResponse : BaseMessage
{
    public FreshAnchorResponse() : base(MessageType.FreshAnchorResponse) { }
    public int Epoch { get; set; }
    public uint Tick { get; set; }
    public string Digest { get; set; } = string.Empty;
    public int AgeSeconds { get; set; }
    public bool Registered { get; set; }
}
