using Microsoft.Extensions.Logging;

namespace li.zalronex.common.Logging;

/// <summary>
/// Helpers for attaching a structured log scope to mining handlers. Once a scope is
/// open, every log statement inside it carries the same nonce/pk/userId/deviceId/
/// treeJobId/step properties, including log statements in deeper call trees that
/// know nothing about the scope.
///
/// Use pattern:
///   using var _ = MiningLogScope.Begin(_logger, nonce: msg.Nonce, pk: connection.MiningPublicKey, userId: connection.UserId, deviceId: connection.DeviceId, step: "attach-proof");
///   _logger.LogWarning("proof {score}/{threshold} rejected. reason: {comment}", ...);
///
/// Every LogX... call inside the using block has those properties attached to its
/// log entry, so Seq can query them all together.
/// </summary>
public sealed class MiningLogScope : IDisposable
{
    /// <summary>
    /// Property value stamped on every mining-channel log under <see cref="PropChannel"/>.
    /// </summary>
    public const string ChannelName = "mining";

    /// <summary>
    /// Logger category used for the lifecycle / audit stream.
    /// </summary>
    public const string LifecycleLoggerCategory = "Mining.Lifecycle";

    /// <summary>
    /// Logger category for per-share dual-verifier decisions.
    /// </summary>
    public const string DualVerifierLoggerCategory = "Mining.DualVerifier";

    /// <summary>Seq property name for the channel stamp.</summary>
    public const string PropChannel = "LogChannel";

    /// <summary>Seq property name for the share nonce (uppercase hex).</summary>
    public const string PropShareId = "ShareId";

    /// <summary>Seq property name for the mining public key (uppercase hex).</summary>
    public const string PropPk = "Pk";

    /// <summary>Seq property name for the bound userId.</summary>
    public const string PropUserId = "UserId";

    /// <summary>Seq property name for the optional sub-user label.</summary>
    public const string PropSubUser = "SubUser";

    /// <summary>Seq property name for the client-provided device id.</summary>
    public const string PropDeviceId = "DeviceId";

    /// <summary>Seq property name for the connection source.</summary>
    public const string PropSource = "Source";

    /// <summary>Seq property name for the submitter's IP address.</summary>
    public const string PropSubmitIp = "SubmitIp";

    /// <summary>Seq property name for the client version.</summary>
    public const string PropClientVer = "ClientVersion";

    /// <summary>Seq property name for the epoch number.</summary>
    public const string PropEpoch = "Epoch";

    /// <summary>Seq property name for the bound mining seed (uppercase hex).</summary>
    public const string PropMiningSeed = "MiningSeed";

    /// <summary>Seq property name for the parent share id.</summary>
    public const string PropParentId = "ParentId";

    /// <summary>Seq property name for the parent share score.</summary>
    public const string PropParentScore = "ParentScore";

    /// <summary>Seq property name for the anchor tick.</summary>
    public const string PropAnchorTick = "AnchorTick";

    /// <summary>Seq property name for the anchor digest (uppercase hex).</summary>
    public const string PropAnchorDigest = "AnchorDigest";

    /// <summary>Seq property name for the tree job id (Guid or short string handle).</summary>
    public const string PropTreeJobId = "TreeJobId";

    /// <summary>Seq property name for the algo tag.</summary>
    public const string PropAlgo = "Algo";

    /// <summary>Seq property name for the step name.</summary>
    public const string PropStep = "Step";

    /// <summary>Seq property name for the free-form comment.</summary>
    public const string PropComment = "Comment";

    /// <summary>Seq property name for the verification score.</summary>
    public const string PropScore = "Score";

    /// <summary>Seq property name for the verification threshold.</summary>
    public const string PropThreshold = "Threshold";

    /// <summary>
    /// Returns a logger in the <see cref="LifecycleLoggerCategory"/> category.
    /// </summary>
    public static ILogger GetLifecycleLogger(ILoggerFactory factory)
    {
        return factory.CreateLogger(LifecycleLoggerCategory);
    }

    private readonly IDisposable _handle;

    private MiningLogScope(IDisposable handle)
    {
        _handle = handle;
    }

    /// <summary>Closes the underlying scope handle — properties stop being attached to log entries written outside the using block.</summary>
    public void Dispose()
    {
        // BeginScope may return null from loggers without scope support, so a null handle is
        // tolerated.
        _handle?.Dispose();
    }

    /// <summary>
    /// Open a structured log scope on the supplied logger with mining context properties.
    /// All arguments are optional; pass only what is known at attach point. Properties
    /// are merged into every log entry written until the returned scope is disposed.
    /// </summary>
    /// <param name="logger">Logger the scope handle attaches to.</param>
    /// <param name="nonce">Share nonce bytes — emitted as uppercase hex; used when <paramref name="nonceHex"/> is empty.</param>
    /// <param name="nonceHex">Alternative to bytes — hex share nonce, emitted uppercased.</param>
    /// <param name="pk">Mining public key bytes.</param>
    /// <param name="pkHex">Mining public key as hex.</param>
    /// <param name="userId">UserId as raw string.</param>
    /// <param name="userIdGuid">UserId when caller already has a Guid value; wins over <paramref name="userId"/> when not empty.</param>
    /// <param name="subUser">Sub-user label, free-form.</param>
    /// <param name="deviceId">Miner-supplied device identifier.</param>
    /// <param name="source">Connection source.</param>
    /// <param name="submitIp">Submitter's IP address.</param>
    /// <param name="clientVersion">Client application version string.</param>
    /// <param name="epoch">Epoch number; only attached when positive.</param>
    /// <param name="miningSeed">Mining seed bytes.</param>
    /// <param name="miningSeedHex">Mining seed as hex.</param>
    /// <param name="parentId">Parent share id.</param>
    /// <param name="parentScore">Parent share score.</param>
    /// <param name="anchorTick">Anchor tick number; only attached when positive.</param>
    /// <param name="anchorDigest">Anchor digest bytes.</param>
    /// <param name="anchorDigestHex">Anchor digest as hex.</param>
    /// <param name="treeJobId">Tree job GUID.</param>
    /// <param name="treeJobIdShort">Tree job id as a short string handle.</param>
    /// <param name="algo">Algorithm name, free-form (e.g. "tree", "qftb").</param>
    /// <param name="step">Current step name.</param>
    /// <param name="comment">Free-form per-handler comment.</param>
    /// <param name="score">Score for the current operation.</param>
    /// <param name="threshold">Threshold the score is compared against.</param>
    /// <param name="extra">Any extra property pairs the caller wants attached — added after the standard ones so they win on collision; null values are skipped.</param>
    /// <returns>Disposable handle — closing it removes the scope. Wrap in a using block.</returns>
    public static MiningLogScope Begin(
        ILogger logger,
        byte[] nonce = null, string nonceHex = null,
        byte[] pk = null, string pkHex = null,
        string userId = null, Guid? userIdGuid = null,
        string subUser = null, string deviceId = null,
        string source = null,
        string submitIp = null,
        string clientVersion = null,
        int? epoch = null,
        byte[] miningSeed = null, string miningSeedHex = null,
        ulong? parentId = null,
        int? parentScore = null,
        uint? anchorTick = null,
        byte[] anchorDigest = null, string anchorDigestHex = null,
        Guid? treeJobId = null, string treeJobIdShort = null,
        string algo = null,
        string step = null,
        string comment = null,
        int? score = null,
        int? threshold = null,
        IReadOnlyDictionary<string, object> extra = null)
    {
        // The channel stamp is always present, so even a scope opened with no other arguments
        // marks its entries as mining-channel entries.
        var state = new Dictionary<string, object> { { PropChannel, ChannelName } };

        // Hex text wins over bytes. Null or empty input on both sides attaches nothing for that
        // key.
        AddHex(state, PropShareId, nonce, nonceHex);
        AddHex(state, PropPk, pk, pkHex);
        AddString(state, PropUserId, userId);
        // This runs after the string userId so a non-empty Guid replaces it under the same key.
        // Guid.Empty counts as absent and leaves the string value in place.
        if (userIdGuid.HasValue && userIdGuid.Value != Guid.Empty) state[PropUserId] = userIdGuid.Value;
        AddString(state, PropSubUser, subUser);
        AddString(state, PropDeviceId, deviceId);
        AddString(state, PropSource, source);
        AddString(state, PropSubmitIp, submitIp);
        AddString(state, PropClientVer, clientVersion);
        // Zero and negative epochs count as unknown and are left out.
        if (epoch.HasValue && epoch.Value > 0) state[PropEpoch] = epoch.Value;
        AddHex(state, PropMiningSeed, miningSeed, miningSeedHex);
        // Unlike epoch and anchor tick, parent id and parent score are attached even when zero.
        if (parentId.HasValue) state[PropParentId] = parentId.Value;
        if (parentScore.HasValue) state[PropParentScore] = parentScore.Value;
        if (anchorTick.HasValue && anchorTick.Value > 0) state[PropAnchorTick] = anchorTick.Value;
        AddHex(state, PropAnchorDigest, anchorDigest, anchorDigestHex);
        // Guid.Empty counts as absent. A non-empty short handle written on the next line replaces
        // the Guid under the same key, so the property's type can be Guid or string.
        if (treeJobId.HasValue && treeJobId.Value != Guid.Empty) state[PropTreeJobId] = treeJobId.Value;
        AddString(state, PropTreeJobId, treeJobIdShort);
        AddString(state, PropAlgo, algo);
        AddString(state, PropStep, step);
        AddString(state, PropComment, comment);
        if (score.HasValue) state[PropScore] = score.Value;
        if (threshold.HasValue) state[PropThreshold] = threshold.Value;

        // Extra pairs go in last, so they overwrite any standard key, LogChannel included. A null
        // value is skipped rather than clearing the standard property.
        if (extra != null)
        {
            foreach (var pair in extra)
            {
                if (pair.Value != null) state[pair.Key] = pair.Value;
            }
        }

        // The dictionary becomes the scope state. Providers that read scopes see each pair as a
        // separate property.
        var handle = logger.BeginScope(state);
        return new MiningLogScope(handle);
    }

    /// <summary>
    /// Try to pull a tree job short id out of a free-form comment of the form
    /// <c>"tree &lt;id&gt; ..."</c>. Used at log sites that have comment text but no job id object.
    /// </summary>
    /// <param name="comment">Free-form verifier comment to scan.</param>
    /// <returns>Extracted short id (run of letters, digits and '-', 4..32 chars) or null when no match.</returns>
    public static string TryExtractTreeJobShort(string comment)
    {
        if (string.IsNullOrEmpty(comment)) return null;
        // The prefix check is ordinal and case-sensitive, with exactly one space after "tree".
        if (!comment.StartsWith("tree ", StringComparison.Ordinal)) return null;
        var rest = comment.AsSpan("tree ".Length);
        // The id must be followed by a space. "tree ab12" with nothing after it gives null, and a
        // second space right after the prefix makes the index zero and also gives null.
        var spaceIdx = rest.IndexOf(' ');
        if (spaceIdx <= 0) return null;
        var token = rest.Slice(0, spaceIdx);
        for (var i = 0; i < token.Length; i++)
        {
            var c = token[i];
            // char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII.
            if (!char.IsLetterOrDigit(c) && c != '-') return null;
        }
        // For example, "tree ab12-cd rejected" yields "ab12-cd" (7 chars), while "tree abc x"
        // fails the 4..32 length rule.
        var len = token.Length;
        if (len < 4 || len > 32) return null;
        return token.ToString();
    }

    private static void AddHex(Dictionary<string,object> state, string key, byte[] bytes, string hex)
    {
        // The hex text is only uppercased, not checked for hex digits.
        if (!string.IsNullOrEmpty(hex)) { state[key] = hex.ToUpperInvariant(); return; }
        // Convert.ToHexString emits uppercase, so both paths agree: bytes 0x0a, 0xff become
        // "0AFF".
        if (bytes != null && bytes.Length > 0) state[key] = Convert.ToHexString(bytes);
    }

    private static void AddString(Dictionary<string,object> state, string key, string value)
    {
        // An empty value leaves any earlier value under the same key untouched.
        if (!string.IsNullOrEmpty(value)) state[key] = value;
    }
}
