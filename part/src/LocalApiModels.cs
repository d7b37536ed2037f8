using System.Text.Json.Serialization;
using li.zalronex.lib.Model.Messages;

/// <summary>GET /app answer.</summary>
public sealed class AccountRecord
{
    public string? Identity { get; set; }
    public string? Digest { get; set; }
    public string Status { get; set; }
}

/// <summary>One anchor of GET /anchors.</summary>
public sealed class CacheEntryInfo
{
    public uint Tick { get; set; }
    public string Digest { get; set; }
    public int Epoch { get; set; }
    public DateTime Timestamp { get; set; }
}

/// <summary>GET /anchors answer.</summary>
public sealed class SyncBatch
{
    public int Epoch { get; set; }
    public List<CacheEntryInfo> Anchors { get; set; }
}

/// <summary>One chain result of POST /tree/submit.</summary>
public sealed class PeerInfo
{
    public int ChainAnchorTick { get; set; }
    public bool DigestOk { get; set; }
    public bool Persisted { get; set; }
    public bool DigestMismatch { get; set; }
    public bool PersistFailed { get; set; }
}

/// <summary>POST /tree/submit answer.</summary>
public sealed class QuotaInfo
{
    public int OkCount { get; set; }
    public int RejectCount { get; set; }
    public List<PeerInfo> Results { get; set; }
}

[JsonSerializable(typeof(DownloadStatus))]
[JsonSerializable(typeof(AccountRecord))]
[JsonSerializable(typeof(FreshAnchorResponse))]
[JsonSerializable(typeof(SyncBatch))]
[JsonSerializable(typeof(AddressInfoResponse))]
[JsonSerializable(typeof(ItemListHolder))]
[JsonSerializable(typeof(TreeStatusResponse))]
[JsonSerializable(typeof(QuotaInfo))]
[JsonSerializable(typeof(Dictionary<string, string>))]
internal sealed partial class AppJsonContext : JsonSerializerContext
{
}
