namespace li.zalronex.common;

/// <summary>
/// Constants for the Ant Colony (ANN v2 + LFSR) mining protocol.
/// </summary>
public static class AntColonyConst
{
    /// <summary>First epoch that runs the Ant Colony (ANN v2 + LFSR) algorithm.
    /// On zalronex.li, epoch 228 is the first epoch operating on the new ruleset; legacy
    /// SC algorithms are dead by this point. KillSwitchEpoch is the upper
    /// bound; this is the lower bound.</summary>
    public const int AntColonyFromEpoch = 228;

    /// <summary>Kill-switch default: never deactivate.</summary>
    public const int KillSwitchDisabled = int.MaxValue;

    /// <summary>Pre-Ant-Colony solution size: nonce(32) + pubkey(32) + miningSeed(32). No parentId.</summary>
    public const int LegacySolutionSize = 96;

    /// <summary>Ant Colony solution size: legacy fields + parentId(8) + anchorTickDigest(32).</summary>
    public const int AntColonySolutionSize = 136;

    /// <summary>Nonce slot at offset 0..31.</summary>
    public const int NonceOffset = 0;

    /// <summary>Public key second half begins at byte 32. First 32 bytes are the nonce.</summary>
    public const int PubkeyOffset = 32;

    /// <summary>MiningSeed slot at offset 64..95.</summary>
    public const int MiningSeedOffset = 64;

    /// <summary>Parent-of-this-solution slot. 0 = root epoch (no parent).</summary>
    public const int ParentIdOffset = 96;

    /// <summary>Anchor tick digest slot (hash of getTickInfo[anchorTick]).</summary>
    public const int AnchorTickDigestOffset = 104;

    /// <summary>Ant Colony solution size + 4 bytes for signed <c>int</c> best-score reported by the miner
    /// during recon. Total 140 bytes.</summary>
    public const int AntColonySolutionSizeWithScore = 140;

    /// <summary>Best-score slot at offset 136..139. Little-endian signed int. 0 = miner didn't produce any
    /// recon results.</summary>
    public const int ScoreOffset = 136;

    /// <summary>Score submission window, in seconds.</summary>
    public const int ScoreSubmissionWindowSeconds = 60;

    /// <summary>Number of ticks the algKernel iterates over per epoch. Mirrors <c>NUMBER_OF_TICKS</c> on
    /// the GPU side. Identical for every epoch.</summary>
    public const ulong NumberOfTicks = 100_000UL;

    /// <summary>Population threshold of the mining protocol.</summary>
    public const ulong PopulationThreshold = 64UL;

    /// <summary>Number of mutation events per LFSR thread — final EWMA sample at tick = 100.</summary>
    public const ulong NumberOfMutations = 100UL;

    /// <summary>Default landscape threshold floor.</summary>
    public const uint SolutionThresholdDefault = 4000u;

    /// <summary>Solution expiry window (in ticks) for ANT-colony solutions. A solution can only be
    /// referenced as a parent if its <c>anchorTick</c> is within this many ticks of the child's
    /// <c>anchorTick</c>.</summary>
    public const uint AntPublishWindowTicks = 15_000u;

    /// <summary>Anchor-rollover safety buffer (in ticks). The pool stops advancing anchor more than this
    /// many ticks past <see cref="AntPublishWindowTicks"/> into its own epoch; beyond that, a mid-epoch
    /// anchor advance would orphan miner solutions. Routine anchor refreshes carry only the
    /// <see cref="AnchorRefreshIntervalTicks"/> extension.</summary>
    public const uint AnchorSafetyBufferTicks = 300u;

    /// <summary>Routine anchor-refresh cadence, independent of exceptional safety budget.</summary>
    public const uint AnchorRefreshIntervalTicks = 12_000u;

    /// <summary>Expected size (bytes) of the flat ANN file. Identical for every epoch.</summary>
    public const int AnnSizeBytesExpected = 1_728;

    /// <summary>POOL_ROOT_PARENT_ID — sentinel "no parent" marker for root-level solutions;
    /// we normalise to 0 throughout.</summary>
    public const ulong RootParentId = 0UL;

    /// <summary>Alternate root-ParentId sentinel (<c>0x00000000FFFFFFFF</c>); <see cref="NormaliseParentId"/>
    /// maps it to <see cref="RootParentId"/>.</summary>
    public const ulong RootParentRef = 0x00000000_FFFFFFFFUL;

    /// <summary>Default CPU miner TCP ingestion port.
    /// CPU CANNOT share port with CUDA — different TCP listener on the same machine.</summary>
    public const int MinerCpuTcpPort = 31111;

    /// <summary>Default CUDA miner TCP ingestion port. Picked to NOT collide with the CPU port
    /// (31111) when both miners run on the same GPU box.</summary>
    public const int MinerCudaTcpPort = 31112;

    /// <summary>The fingerprint UDP-file protocol salt. Two hosts that disagree on this string will never
    /// corroborate each other.</summary>
    public const string UpdInfMagicSalt = "elnetix-miner-bpp9000";

    /// <summary>Legacy envelope <c>version</c> byte — 96-byte body with no <c>parentId</c> /
    /// <c>anchorTickDigest</c>.</summary>
    public const int SolutionEnvelopeVersionLegacy = 1;

    /// <summary>Ant-Colony envelope <c>version</c> byte — 136-byte body with <c>parentId</c> at offset
    /// 96..103 and <c>anchorTickDigest</c> at offset 104..135.</summary>
    public const int SolutionEnvelopeVersionAntColony = 2;

    /// <summary>Total size of a packed ANN tensor in bytes.</summary>
    public const int AnnBytes = 1_728;

    /// <summary>Cached miner parent lifetime in days.
    /// Distinct from the per-epoch <see cref="AwaitParentTtlSeconds"/> tick stagger TTL.</summary>
    public const int AntColonyParentCacheTtlDays = 10;

    // --- Deferred tick stagger.

    /// <summary>The tick-stagger keyspace TTL (3 minutes).</summary>
    public const int AwaitParentTtlSeconds = 180;

    /// <summary>The epoch-global index's TTL (24 h).</summary>
    public const int AwaitParentIndexTtlSeconds = 86_400;

    // --- SolutionCompletion stats-index instance registry ---
    public const string SolutionCompletionStatsIndexKey = "AntColony:SolutionCompletion:Stats:Instances";

    public static readonly TimeSpan TreeInjectionActiveTtl = TimeSpan.FromSeconds(90);
    public static readonly TimeSpan ChainNodeTtl = TimeSpan.FromHours(1);
    public static readonly TimeSpan ChainAddressSetTtl = TimeSpan.FromDays(9);
    public static readonly TimeSpan ProducedLutTtl = TimeSpan.FromHours(2);
    public static readonly TimeSpan OfferAnchorRefreshInterval = TimeSpan.FromSeconds(60);
    public static readonly TimeSpan OfferAnchorTtl = TimeSpan.FromMinutes(15);

    public static string LastAnchorTickKey(int epoch) => $"AntColony:LastAnchorTick:{epoch}";

    public static string LockAnchorPublish() => "Lock:AntColonyAnchorPublish";

    public static string LockOfferAnchor() => "Lock:AntColonyOfferAnchor";

    public static string AnnFetchQueueKey() => "AntColony:AnnFetchQueue";

    public static string BroadcastSentForParentKey(int epoch, string pubkeyHexUpper, ulong parentId, int score)
        => $"AntColony:BroadcastSent:{epoch}:{pubkeyHexUpper}:{parentId}:{score}";

    public static string AnnFetchLockKey(int epoch, ulong parentId) => $"AntColony:AnnFetchLock:{epoch}:{parentId}";

    public static string IdentityTreeFetchQueueKey() => "AntColony:IdentityTreeFetchQueue";

    public static string NodeIdentityResolveQueueKey() => "AntColony:NodeIdentityResolveQueue";

    public static string TreeInjectionActiveKey(int epoch, string publicKeyHex)
        => $"TreeInjection:Active:{epoch}:{publicKeyHex.ToUpperInvariant()}";

    public static string NodeIdentityCacheKey(int epoch, uint selfTick, uint selfSolIdx)
        => $"AntColony:NodeIdentity:{epoch}:{selfTick}:{selfSolIdx}";

    public static string IdentityTreeCacheKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:IdentityTree:{epoch}:{pubkeyHexUpper}";

    public static string IdentityTreeFetchDedupKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:IdentityTreeFetchDedup:{epoch}:{pubkeyHexUpper}";

    public static string IdentityTreeFetchLockKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:IdentityTreeFetchLock:{epoch}:{pubkeyHexUpper}";

    /// <summary>Maps the alternate root sentinel to <see cref="RootParentId"/>; every other id is unchanged.</summary>
    public static ulong NormaliseParentId(ulong parentId)
        => parentId != RootParentRef ? parentId : RootParentId;

    /// <summary>Packs the parent's tick (high 32 bits) and solution index in that tick (low 32 bits).</summary>
    public static ulong ParentIdOf(uint parentTick, uint parentSolutionIndexInTick)
        => NormaliseParentId(((ulong)parentTick << 32) | parentSolutionIndexInTick);

    public static string ParentCacheKey(int epoch, ulong parentId) => $"AntColony:Parent:{epoch}:{parentId}";

    public static string ChainNodeKey(int epoch, string publicKeyHex, string nonceHex)
        => $"AntColony:ChainNode:{epoch}:{publicKeyHex.ToUpperInvariant()}:{nonceHex.ToUpperInvariant()}";

    public static string ChainAddressSetKey(int epoch) => $"AntColony:ChainAddresses:{epoch}";

    public static string ProducedLutKey(int epoch, string publicKeyHex, string nonceHex)
        => $"AntColony:ProducedLut:{epoch}:{publicKeyHex.ToUpperInvariant()}:{nonceHex.ToUpperInvariant()}";

    public static string AnchorTicksKey(int epoch) => $"AntColony:AnchorTicks:{epoch}";

    public static string OfferAnchorKey(int epoch) => $"AntColony:OfferAnchor:{epoch}";

    public static string AssignedParentsHashKey(int epoch) => $"AntColony:AssignedParents:{epoch}";

    public static string AwaitParentKey(int epoch, string pkHex) => $"AntColony:AwaitParent:{epoch}:{pkHex}";

    public static string AwaitParentIndexKey(int epoch) => $"AntColony:AwaitParent:Index:{epoch}";

    #region Solution-acceptance score threshold

    // Defaults are the miner's *initial* effective proposal, not global constants.
    public const uint MinerConfigDefaultK = 0u;
    public const uint MinerConfigDefaultL = 10u;

    /// <summary>Lower/upper clamps. <c>L</c> floors at 1 — below that there are no per-step
    /// mutations. <c>K</c> floors at 0 (no per-step restart pressure).</summary>
    public const uint MinerConfigMinK = 0u;

    public const uint MinerConfigMaxK = 100u;
    public const uint MinerConfigMinL = 1u;
    public const uint MinerConfigMaxL = 10u;

    /// <summary>Keyed by epoch so the negotiated self-pair crosses process restarts mid-epoch.</summary>
    public static string MinerConfigHashKey(int epoch) => $"AntColony:MinerConfig:{epoch}";

    /// <summary>Per-pubkey effective self-pair, keyed by epoch.</summary>
    public static string MinerConfigPerPkHashKey(int epoch) => $"AntColony:MinerConfigPerPk:{epoch}";

    #endregion

    #region No-Solution L step-down

    /// <summary>How long a pending auto-anchor entry is kept, in minutes.</summary>
    public const int AutoAnchorPendingTtlMinutes = 60;

    /// <summary>
    /// Strict upper cap on the per-epoch explored-branches set so the Redis
    /// payload stays bounded across long-running miners that walked many lineages over an
    /// epoch.
    /// </summary>
    public const int ExploreLogCap = 50;

    /// <summary>
    /// Per-epoch Redis hash exists as long as this many days after the last touch.
    /// </summary>
    public const int ExploreStateTtlDays = 10;

    public static string LStepDownStateHashKey(int epoch) => $"AntColony:LStepDown:{epoch}";

    public static string LStepClaimKey(int epoch, string pubkeyHexUpper, uint fromL)
        => $"AntColony:LStepClaim:{epoch}:{pubkeyHexUpper}:{fromL}";

    public static string AutoAnchorPendingKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:AutoAnchorPending:{epoch}:{pubkeyHexUpper}";

    public static string AutoAnchorPendingIndexKey(int epoch) => $"AntColony:AutoAnchorPending:Index:{epoch}";

    public static string AutoAnchorClaimKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:AutoAnchorClaim:{epoch}:{pubkeyHexUpper}";

    public static string ExploredBranchesKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:Explored:{epoch}:{pubkeyHexUpper}";

    public static string ExploreLogKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:ExploreLog:{epoch}:{pubkeyHexUpper}";

    public static string LStepExploreClaimKey(int epoch, string pubkeyHexUpper)
        => $"AntColony:LStepExploreClaim:{epoch}:{pubkeyHexUpper}";

    public static string LStepDisableClaimKey(int epoch, string pubkeyHexUpper)
    => $"AntColony:LStepDisableClaim:{epoch}:{pubkeyHexUpper}";

    #endregion
}
