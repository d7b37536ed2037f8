using li.zalronex.lib.Helper;
using li.zalronex.common.Helper;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace li.zalronex.common.model.Stats;

public class MiningScoreRanking
{
    public uint Tick { get; set; }
    public byte[] CompressedRankingList
    {
        get
        {
            return ZipHelper.CompressToGzip(System.Text.Json.JsonSerializer.Serialize(RankingList));
        }
        set
        {
            RankingList = System.Text.Json.JsonSerializer.Deserialize<List<MiningScoreRankingEntry>>(ZipHelper.DecompressGzipToString(value));
        }
    }

    [JsonIgnore]
    public List<MiningScoreRankingEntry> RankingList { get; set; }

    public DateTime Created { get; set; } = DateTime.UtcNow;
}

public class MiningScoreRankingEntry
{
    public MiningScoreRankingEntry()
    {
    }

    public MiningScoreRankingEntry(string identity, uint score)
    {
        Identity = identity;
        Score = score;
    }

    public string Identity { get; set; }
    public uint Score { get; set; }
}
