namespace li.zalronex.common.Model.Archive
{
    /// <summary>
    /// Per (user, public key) breakdown for a single epoch:
    /// how many shares were written with the threshold that was applied.
    /// </summary>
    public class UserPubkeyThresholdStatsDto
    {
        public string UserId { get; set; } = string.Empty;
        /// <summary>Client wallet public key</summary>
        public string PublicKey { get; set; } = string.Empty;
        /// <summary>Threshold applied to the shares. NULL when not recorded.</summary>
        public int? AppliedThreshold { get; set; }
        public long ShareCount { get; set; }
    }
}
