/*
 * Immutable record with value equality that pairs a parent id with its owner key, score, L used,
 * optional depth and creation time.
 */
namespace li.zalronex.common;

public sealed record ExploreCandidate(ulong ParentId, string OwnerPubkeyHex, int Score, byte UsedL,
int? Depth, DateTime Created);
