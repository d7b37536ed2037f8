using System;
using System.Runtime.InteropServices;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.model.Zalronex;

/// <summary>
/// XMR (RandomX) solution payload V1 - Legacy format
/// Size: approximately 48 bytes
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi), Serializable]
public struct XmrSolutionPayload
{
    /// <summary>
    /// Task index identifying the target block
    /// Format: (heightKey &lt;&lt; 24) | seedIndex
    /// </summary>
    public ulong taskIndex; //header

    /// <summary>
    /// Nonce value found by the miner
    /// The nonce is unique per miner index: actualNonce = (minerIndex &lt;&lt; 56) | nonce
    /// </summary>
    public uint nonce;

    /// <summary>
    /// Padding to 8-byte align the 32-byte hash (RandomX requirement)
    /// </summary>
    public uint _padding;

    /// <summary>
    /// The found hash/result (32 bytes)
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] result;
}

/// <summary>
/// XMR (RandomX) solution payload V2 - With computor index (deprecated)
/// Supports V2 clients that send computor indices
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi), Serializable]
public struct XmrSolutionPayloadV2
{
    /// <summary>
    /// Task index identifying the target block
    /// Format: (heightKey &lt;&lt; 24) | seedIndex
    /// </summary>
    public ulong taskIndex;

    /// <summary>
    /// First computor index (deprecated, use last/last for mono mining)
    /// </summary>
    public ushort firstComputorIndex;

    /// <summary>
    /// Last computor index (deprecated)
    /// </summary>
    public ushort lastComputorIndex;

    /// <summary>
    /// Nonce value found by the miner
    /// </summary>
    public uint nonce;

    /// <summary>
    /// The found hash/result (32 bytes)
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] result;
}

/// <summary>
/// V3 (RBD) Native XMR solution payload — single global 8-byte nonce, 72-byte total
/// 8 seed-index workers × 2^56 nonce subspace each = 2^59 total per block.
/// taskIndex = (heightKey &lt;&lt; 3) | seedIndex (3 bits, 8 pipeline workers)
/// Total size: 72 bytes (8 + 8 + 3×8 reserve + 32)
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi), Serializable]
public struct XmrSolutionPayloadV3
{
    /// <summary>
    /// Task index identifying the target block
    /// Format: (heightKey &lt;&lt; 3) | seedIndex (3 bits, 8 pipeline workers)
    /// </summary>
    public ulong taskIndex;

    /// <summary>
    /// Full 8-byte nonce. 8 seed-index workers × 2^56 nonce subspace each (= 2^59 total).
    /// actualNonce = (seedIndex &lt;&lt; 56) | (miningStartNonce &lt;&lt; 40) | (threadIdx &lt;&lt; 32) | counter
    /// </summary>
    public ulong nonce;

    /// <summary>Reserved for future use (must be zero)</summary>
    public ulong reserve0;

    /// <summary>Reserved for future use (must be zero)</summary>
    public ulong reserve1;

    /// <summary>Reserved for future use (must be zero)</summary>
    public ulong reserve2;

    /// <summary>The found hash (32 bytes)</summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] result;
}
