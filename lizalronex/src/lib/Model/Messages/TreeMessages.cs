/*
 * Types for tree submission: size limits for a submit request, one chain entry per public key with
 * nonces, anchor and score, a response listing per-chain results, and a job status request and
 * reply. String and list properties start empty rather than null, so a message built with no
 * values still serializes without nulls except in the nullable fields.
 */
#nullable enable
using System;
using System.Collections.Generic;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.Model.Messages;

public static class TreeSubmitLimits
{
    /// <summary>
    /// Together with MaxNodesPerChain this gives up to 32 × 128 = 4,096 nodes per request when both
    /// caps are applied.
    /// </summary>
    public const int MaxChainsPerRequest = 32;
    public const int MaxNodesPerChain = 128;

    /// <summary>
    /// 512 × 1024 = 524,288 bytes.
    /// </summary>
    public const int MaxWireBytes = 512 * 1024;

    /// <summary>
    /// True only for TreeSubmitRequest. Every other type returns false, including
    /// TreeSubmitResponse.
    /// </summary>
    public static bool IsLargePayload(MessageType type) =>
        type == MessageType.TreeSubmitRequest;
}

public sealed class TreeChainSubmission
{
    public string Pubkey { get; set; } = string.Empty;
    public List<string> Nonces { get; set; } = new();
    public string MiningSeed { get; set; } = string.Empty;
    public int AnchorTick { get; set; }
    public string AnchorTickDigest { get; set; } = string.Empty;
    public ulong StartParentId { get; set; }
    public int FinalScore { get; set; }
    public int MaxDepth { get; set; }
    public string Wtri { get; set; } = string.Empty;
}

public sealed class TreeSubmitResponse : BaseMessage
{
    public TreeSubmitResponse() : base(MessageType.TreeSubmitResponse) { }
    /// <summary>
    /// Starts as an empty list, so results can be added without a null check.
    /// </summary>
    public List<TreeSubmitResult> Results { get; set; } = new();
}

public sealed class TreeSubmitResult
{
    public int Index { get; set; }
    public bool Accepted { get; set; }
    public string Message { get; set; } = string.Empty;
    public string? JobId { get; set; }
    public string? Ticket { get; set; }
    public bool RegisterOnChain { get; set; }
    public int ChainAnchorTick { get; set; }
    public bool DigestOk { get; set; }
    public bool Persisted { get; set; }
    public bool DigestMismatch { get; set; }
    public bool PersistFailed { get; set; }
}

public sealed class TreeStatusRequest : BaseMessage
{
    public TreeStatusRequest() : base(MessageType.TreeStatusRequest) { }
    public string JobId { get; set; } = string.Empty;
}

public sealed class TreeStatusResponse : BaseMessage
{
    public TreeStatusResponse() : base(MessageType.TreeStatusResponse) { }
    public string RequestId { get; set; } = string.Empty;
    public string JobId { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public int CurrentIndex { get; set; }
    public int NodeCount { get; set; }
    public bool RegisterOnChain { get; set; }
    public string? Message { get; set; }
}
