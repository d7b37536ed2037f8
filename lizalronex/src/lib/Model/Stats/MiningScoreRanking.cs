/*
 * Ranking of identity/score entries for one tick. Serializers skip RankingList and write
 * CompressedRankingList instead, which gzips the list's JSON on every read and rebuilds the list
 * on every write.
 */
using li.zalronex.lib.Helper;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace li.zalronex.lib.model.Stats;

public class MiningScoreRanking
{
    public uint Tick { get; set; }
    public byte[] CompressedRankingList
    {
        get
        {
            return ZipHelper.CompressToGzip(JsonSerializer.Serialize(RankingList));
        }
        set
        {
            RankingList = JsonSerializer.Deserialize<List<MiningScoreRankingEntry>>(ZipHelper.DecompressGzipToString(value));
        }
    }

    [JsonIgnore]
    public List<MiningScoreRankingEntry> RankingList { get; set; }
    /// <summary>
    /// Set to UTC time at construction, then overwritten if a deserializer supplies a value.
    /// </summary>
    public DateTime Created { get; set; } = DateTime.UtcNow;
}

public class MiningScoreRankingEntry
{
    public MiningScoreRankingEntry() { }
    public MiningScoreRankingEntry(string identity, uint score)
    {
        this.Identity = identity;
        this.Score = score;
    }

    public string Identity { get; set; }
    public uint Score { get; set; }
}
