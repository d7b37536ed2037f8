using System;
using System.Text;

namespace li.zalronex.common.Helper;

/// <summary>
/// Derives the 32-byte <c>Magic</c> value that goes into an <c>UpdInfMagicSalt</c> record.
///
/// Algorithm:
///   1. <c>mining_seed</c> — 32 bytes
///   2. <c>pubkey</c> — voter's 32-byte identity
///   3. <c>anchor_tick</c> — 32-byte slab
///   4. Build 96 B input: <c>mining_seed[32] || pubkey[32] || anchor_tick[32]</c>
///   5. K12 → temp; XOR temp[0..salt.Length] with the salt ASCII bytes
///      ("elnetix-miner-bpp9000" — 21 B)
///   6. second K12 → magic (32 B)
///
/// Validation of pool state is NOT done here — callers handle it. This is the pure derive.
/// </summary>
public static class AntColonyMagic
{
    /// <summary>
    /// Width (32 B) of each field of the magic-computation input and of the K12 output.
    /// </summary>
    public const int MagicInnerWidth = 32;

    /// <summary>
    /// Compute the 32-byte magic for a voter-authored <c>UpdInfMagicSalt</c> record.
    ///
    /// Validates structurally only (three 32-byte fields and a 32-byte K12 result).
    ///
    /// <paramref name="k12"/> is the hash primitive passed by the caller, so this helper
    /// does not depend on a specific K12 implementation.
    /// </summary>
    /// <param name="miningSeed">32-byte mining seed.</param>
    /// <param name="pubkey">32-byte voter identity (raw bytes).</param>
    /// <param name="anchorTick">32-byte anchor tick slab.</param>
    /// <param name="k12"><c>byte[] → byte[32]</c> hash primitive.</param>
    /// <returns>32-byte magic.</returns>
    /// <exception cref="ArgumentException">A parameter is not 32 bytes.</exception>
    public static byte[] Compute(
        byte[]            miningSeed,
        byte[]            pubkey,
        byte[]            anchorTick,
        Func<byte[], byte[]> k12)
    {
        // Null and length are checked together, so a null field throws ArgumentException instead
        // of failing in the block copies below.
        if (miningSeed == null || miningSeed.Length != MagicInnerWidth)
            throw new ArgumentException($"miningSeed must be 32 bytes", nameof(miningSeed));
        if (pubkey == null || pubkey.Length != MagicInnerWidth)
            throw new ArgumentException($"pubkey must be 32 bytes", nameof(pubkey));
        if (anchorTick == null || anchorTick.Length != MagicInnerWidth)
            throw new ArgumentException($"anchorTick must be 32 bytes", nameof(anchorTick));
        if (k12 == null) throw new ArgumentNullException(nameof(k12));

        // 96 B inner input — `mining_seed || pubkey || anchor_tick`.
        var inner = new byte[96];
        // Field order fixes the hash input: seed at 0, pubkey at 32, anchor tick at 64. Swapping
        // any two changes the magic.
        Buffer.BlockCopy(miningSeed, 0, inner,  0, MagicInnerWidth);
        Buffer.BlockCopy(pubkey,     0, inner, MagicInnerWidth, MagicInnerWidth);
        Buffer.BlockCopy(anchorTick, 0, inner, 64, MagicInnerWidth);

        // The delegate's output is checked because a result shorter than the salt would make the
        // XOR loop index past its end.
        byte[] temp = k12(inner);
        if (temp == null || temp.Length != MagicInnerWidth)
            throw new InvalidOperationException($"K12 must return {MagicInnerWidth} bytes; got {temp?.Length ?? 0}");

        // XOR the salt bytes into the first K12 result before the final K12.
        byte[] xorPrefix = Encoding.ASCII.GetBytes(AntColonyConst.UpdInfMagicSalt);
        // The salt is a constant, so these checks only guard edits to it. Keeping it at most 32
        // bytes keeps every XOR index inside temp.
        if (xorPrefix.Length == 0)
            throw new InvalidOperationException("UpdInfMagicSalt is empty — miner won't accept any update");
        if (xorPrefix.Length > MagicInnerWidth)
            throw new InvalidOperationException(
                $"UpdInfMagicSalt ({xorPrefix.Length} B) longer than magic inner width ({MagicInnerWidth}) — reference miner XORs one salt-length only");
        // Only the first salt-length bytes change. The rest of temp reaches the second hash
        // exactly as the first hash produced it.
        for (int i = 0; i < xorPrefix.Length; i++) temp[i] ^= xorPrefix[i];

        byte[] final = k12(temp);
        if (final == null || final.Length != MagicInnerWidth)
            throw new InvalidOperationException($"K12 must return {MagicInnerWidth} bytes; got {final?.Length ?? 0}");
        return final;
    }

    /// <summary>
    /// Build a 128-byte msg body — <c>mining_seed[32] || pubkey[32] || anchor_tick[32] || magic[32]</c>.
    /// </summary>
    public static byte[] BuildUpdInfFrame(
        byte[]                miningSeed,
        byte[]                pubkey,
        byte[]                anchorTick,
        Func<byte[], byte[]>  k12)
    {
        // Compute validates every input, so the copies below can rely on 32-byte fields. The frame
        // is the 96-byte hash input followed by the magic at offset 96.
        byte[] magic = Compute(miningSeed, pubkey, anchorTick, k12);
        var frame = new byte[128];
        Buffer.BlockCopy(miningSeed, 0, frame, 0,   MagicInnerWidth);
        Buffer.BlockCopy(pubkey,     0, frame, 32,  MagicInnerWidth);
        Buffer.BlockCopy(anchorTick, 0, frame, 64,  MagicInnerWidth);
        Buffer.BlockCopy(magic,      0, frame, 96,  MagicInnerWidth);
        return frame;
    }
}
