using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using li.zalronex.common.model.Zalronex;
using MT = li.zalronex.lib.model.Interfaces.Messaging.MessageType;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.Training;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Stats;
using li.zalronex.lib.model.Training;
using Xunit;

public class MessageTests
{
    private static (object Msg, MT Type, Func<object, object> Key) M<T>(T msg, MT type, Func<T, object> key)
        => (msg, type, o => key((T)o));

    [Fact]
    public void ClientMessagesKeepTheirTypeThroughJson()
    {
        // All PoolClient sends or handles, (de)serialized as PoolClient does.
        var cases = new[]
        {
            M(new BaseMessageImpl { MessageType = MT.TaskRequest }, MT.TaskRequest, m => m.MessageType),
            M(new AuthenticateRequest { Token = "t" }, MT.AuthenticateRequest, m => m.Token),
            M(new SubmitSolutionRequest { Score = 5 }, MT.SolutionSubmitRequest, m => m.Score),
            M(new TreeSubmitRequest { Chains = { new TreeChainSubmission { AnchorTick = 7 } } }, MT.TreeSubmitRequest, m => m.Chains[0].AnchorTick),
            M(new FreshAnchorRequest(), MT.FreshAnchorRequest, m => 0),
            M(new TreeStatusRequest { JobId = "j" }, MT.TreeStatusRequest, m => m.JobId),
            M(new AddressInfoRequest { Pubkey = "P" }, MT.AddressInfoRequest, m => m.Pubkey),
            M(new AuthenticateResponse(true, "ok"), MT.AuthenticateResponse, m => m.Success),
            M(new MiningRandomSeed { Seed = "AB", Epoch = 3 }, MT.MiningRandomSeed, m => (m.Seed, m.Epoch)),
            M(new MiningSeedFlushHint { Tick = 4 }, MT.MiningSeedFlushHint, m => m.Tick),
            M(new MiningCurrentTick { Tick = 5 }, MT.MiningCurrentTick, m => m.Tick),
            M(new TrainerResponse { TrainerType = TrainerType.CUDA }, MT.WorkerResponse, m => m.TrainerType),
            M(new TaskResponse(6, "id", [1], [2]), MT.TaskResponse, m => m.Epoch),
            M(new ClientVersionCheckResponse { ClientVersion = "1.2" }, MT.ClientVersionCheckResponse, m => m.ClientVersion),
            M(new AntColonyMiningInfoUpdate { K = 2 }, MT.AntColonyMiningInfoUpdate, m => m.K),
            M(new AntColonyMinerConfigUpdate { AllowToUseK = 4 }, MT.AntColonyMinerConfigUpdate, m => m.AllowToUseK),
            M(new AntColonyParentResponse { ParentId = 8 }, MT.AntColonyParentResponse, m => m.ParentId),
            M(new AntColonyParentAssignment { ParentIds = { 1, 2 } }, MT.AntColonyParentAssignment, m => string.Join(",", m.ParentIds)),
            M(new SolutionSubmitRejected { Reason = "late" }, MT.SolutionSubmitRejected, m => m.Reason),
            M(new TreeSubmitResponse { Results = { new TreeSubmitResult { JobId = "j" } } }, MT.TreeSubmitResponse, m => m.Results[0].JobId),
            M(new TreeStatusResponse { JobId = "j" }, MT.TreeStatusResponse, m => m.JobId),
            M(new AddressInfoResponse { BestScore = 3 }, MT.AddressInfoResponse, m => m.BestScore),
            M(new FreshAnchorResponse { Digest = "D" }, MT.FreshAnchorResponse, m => m.Digest),
        };
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        foreach (var (msg, type, key) in cases)
        {
            var json = JsonSerializer.Serialize(msg, msg.GetType());
            using var doc = JsonDocument.Parse(json);
            Assert.Equal((type, (int)type), (type, doc.RootElement.GetProperty("MessageType").GetInt32()));
            var back = JsonSerializer.Deserialize(json, msg.GetType(), options);
            Assert.Equal((type, key(msg)), (((IBaseMessage)back).MessageType, key(back)));
        }
    }

    [Fact]
    public void SubmitSolutionStatsDataAndHashCoverKeySolutionAndSeed()
    {
        var request = new SubmitSolutionRequest { PublicKey = [1, 2], Solution = [3], RandomMiningSeed = [4, 5] };
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, request.GetStatsData());
        var hash = request.GetMd5Hash();
        Assert.Equal(MD5.HashData(new byte[] { 1, 2, 3, 4, 5 }), hash);
        request.RandomMiningSeed = [4, 6];
        Assert.NotEqual(hash, request.GetMd5Hash());
    }

    [Fact]
    public void LocalSolutionItemSplitsTheHashByVersion()
    {
        var hash = Enumerable.Range(0, 96).Select(i => (byte)(i / 32 + 1)).ToArray();
        hash[3] = (byte)'+';
        static string Split(LocalSolutionItem x) => Convert.ToHexString([.. x.GetNonce(), .. x.GetPublicKey(), .. x.GetRandomSeed()]) + x.Pps;
        Assert.Equal(Convert.ToHexString(hash) + true, Split(new LocalSolutionItem(hash, 5)));
        var v0 = new LocalSolutionItem { SolutionHash = hash, V = 0 };
        Assert.Equal(Convert.ToHexString([.. hash[32..64], .. hash[..32], .. hash[64..]]) + false, Split(v0));
        Assert.Throws<Exception>(() => new LocalSolutionItem(new byte[10], 1).GetNonce());
    }

    [Fact]
    public void MaxKeepDurationIsRandomFromKeepDurationToOneAndAHalfTimesIt()
    {
        var keep = ITaskResponse.MiningKeepSeedDuration;
        var values = Enumerable.Range(0, 200).Select(_ => TaskResponse.GetMaxKeepDuration()).ToList();
        Assert.All(values, v => Assert.InRange(v, keep, keep * 3 / 2));
        Assert.True(values.Distinct().Count() > 1);
    }

    [Fact]
    public void ConfigDiffHelperAppendsOnlyDifferences()
    {
        var append = typeof(CustomMiningTask).Assembly.GetType("li.zalronex.lib.model.Configuration.ConfigDiffHelper")!.GetMethod("Append")!;
        var diff = new StringBuilder();
        foreach (var (mine, theirs) in new (object, object)[] { (null, null), (null, 1), (2, null), (3, 4), (5, 5) })
            append.Invoke(null, [diff, "> ", "N", mine, theirs]);
        var nl = Environment.NewLine;
        Assert.Equal($"> N: NULL => '1'{nl}> N: '2' => NULL{nl}> N: '3' => '4'{nl}", diff.ToString());
    }

    [Fact]
    public void CustomMiningTaskKeysFollowTheJobVersion()
    {
        const ulong ts = 1_700_000_000;
        var v2 = new CustomMiningTask(new CustomMiningTaskPayloadV2 { taskIndex = ts, firstComputorIndex = 1, lastComputorIndex = 5 });
        Assert.Equal((ts, "1_5", "1_" + ts), (v2.TaskIndex, v2.TaskGroupKey, v2.UniqueKey));
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), v2.JobCreated);
        var v3 = new CustomMiningTask(new CustomMiningTaskPayloadV3 { taskIndex = ts });
        Assert.Equal((ts, "V3"), (v3.TaskIndex, v3.TaskGroupKey));
        Assert.StartsWith("V3_" + ts, v3.UniqueKey);
        var none = new CustomMiningTask();
        Assert.Equal((0UL, "0", "0"), (none.TaskIndex, none.TaskGroupKey, none.UniqueKey));
    }

    [Fact]
    public void StatsModelsSumHashratesAndPackTheRanking()
    {
        var s = new ClientStatModel
        {
            HashrateGenericLinux = 1, HashrateAvx2Linux = 2, HashrateAvx512Linux = 4, HashrateSkylakeLinux = 8, HashrateArm64Linux = 16,
            HashrateGenericWindows = 32, HashrateAvx2Windows = 64, HashrateAvx512Windows = 128, HashrateSkylakeWindows = 256,
            HashrateArm64Windows = 512, HashrateAmdLinux = 1024, HashrateCudaLinux = 2048, HashrateAmdWindows = 4096, HashrateCudaWindows = 8192,
        };
        Assert.Equal(new double[] { 31, 992, 1023, 3072, 12288, 15360 }, new[]
            { s.TotalHashrateCpuLinux, s.TotalHashrateCpuWindows, s.TotalHashrateCpu, s.TotalHashrateGpuLinux, s.TotalHashrateGpuWindows, s.TotalHashrateGpu });

        var json = JsonSerializer.Serialize(new MiningScoreRanking { RankingList = [new("A", 3), new("B", 1)] });
        Assert.DoesNotContain("\"RankingList\"", json);
        var ranking = JsonSerializer.Deserialize<MiningScoreRanking>(json)!.RankingList;
        Assert.Equal(new[] { ("A", 3u), ("B", 1u) }, ranking.Select(e => (e.Identity, e.Score)));
    }
}
