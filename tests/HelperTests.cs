using System.Text;
using System.Text.Json;
using li.zalronex.common;
using li.zalronex.common.Extensions;
using li.zalronex.common.Model;
using Xunit;
using Dup = li.zalronex.common.ScoreWindowDuplicateRule;
using Tnm = li.zalronex.common.TreeNodeMatch;
using K = li.zalronex.common.TreeNodeMatch.MatchKind;
using Gate = li.zalronex.common.TargetShareGate;
using Csv = li.zalronex.common.ManualSubmitCsv;
using Magic = li.zalronex.common.Helper.AntColonyMagic;
using Ep = li.zalronex.common.Helper.EpochHelper;
using Rot = li.zalronex.common.Helper.MiningSeedRotationHelper;
using Ac = li.zalronex.common.AntColonyConst;

public class HelperTests
{
    private static byte[] Fill(byte b, int n = 32) => Enumerable.Repeat(b, n).ToArray();
    private static string Hex(char c) => new(c, 64);
    private static ManualSubmitCsvRow Row(int line, int epoch, ulong parent, string comment = null)
        => new(line, epoch, Hex('A'), Hex('B'), Hex('C'), Hex('D'), parent, comment);

    [Fact]
    public void ScoreWindowCountsSameMinerParentScoreMinuteOnly()
    {
        var o = Dup.BucketOrigin;
        Assert.Equal(0, Dup.BucketOf(o.AddSeconds(59.9)));
        Assert.Equal(1, Dup.BucketOf(o.AddSeconds(60)));
        Assert.Equal(-1, Dup.BucketOf(o.AddSeconds(-1)));
        Assert.Equal(-1, Dup.BucketOf(o.AddSeconds(-60)));
        Assert.Equal(-2, Dup.BucketOf(o.AddSeconds(-61)));
        Assert.Equal(-1, Dup.BucketOf(o.AddSeconds(-0.5)));
        Assert.Equal(-2, Dup.BucketOf(o.AddSeconds(-60.5)));

        var t = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Dup.Share S(string u, string pk, ulong parent, int? score, double sec) => new(u, pk, parent, score, t.AddSeconds(sec));
        var r = Dup.Evaluate(new[]
        {
            S("u1", "P1", 1, 10, 0), S("u1", "P1", 1, 10, 30), S("u1", "P1", 1, 10, 59), // one bucket of 3
            S("u1", "P1", 1, 10, 60), S("u2", "P1", 1, 10, 5), S("u1", "P2", 1, 10, 5), // next minute, other miner
            S("u1", "P1", 2, 10, 5), S("u1", "P1", 1, 11, 5), // other parent, other score
            S("u3", "P3", 7, 1, 0), S("u3", "P3", 7, 1, 1), // second offending bucket
            S("u1", "P1", 1, null, 1), S("u1", "P1", 1, null, 2), // unreadable: not counted
        });
        Assert.Equal(new Dup.Result(10, 3, 2, 3), r);
        Assert.Equal(0.3, r.DuplicateRatio, 10);
        var empty = Dup.Evaluate([S("u1", "P1", 1, null, 0)]);
        Assert.Equal((0L, 0.0, true), (empty.TotalScoredShares, empty.DuplicateRatio, empty.Clean));
    }

    [Fact]
    public async Task SingleFlightCacheSharesOneCallAndRetriesAfterFailure()
    {
        var cache = new SingleFlightCache<string>(TimeSpan.FromMinutes(1));
        var calls = 0;
        var gate = new TaskCompletionSource<string>();
        var callers = Enumerable.Range(0, 8).Select(_ => Task.Run(() =>
            cache.GetAsync(() => { Interlocked.Increment(ref calls); return gate.Task; }))).ToArray();
        await Task.Delay(100);
        gate.SetResult("v");
        Assert.All(await Task.WhenAll(callers), v => Assert.Equal("v", v));
        Assert.Equal(1, calls);
        Assert.Equal("v", await cache.GetAsync(() => throw new InvalidOperationException("fresh: not called")));

        var flaky = new SingleFlightCache<string>(TimeSpan.FromMinutes(1), TimeSpan.FromMilliseconds(300));
        calls = 0;
        Task<string> Ret(string v) { calls++; return Task.FromResult(v); }
        Assert.Null(await flaky.GetAsync(() => Ret(null)));
        Assert.Null(await flaky.GetAsync(() => Ret("early")));
        Assert.Equal(1, calls); // inside the retry delay nothing is attempted
        await Task.Delay(400);
        Assert.Equal("ok", await flaky.GetAsync(() => Ret("ok")));
        Assert.Equal(2, calls);
    }

    [Fact]
    public async Task SingleFlightCacheKeepsOldValueAndSurvivesThrowingRefresh()
    {
        var cache = new SingleFlightCache<string>(TimeSpan.FromMilliseconds(50), TimeSpan.Zero);
        await Assert.ThrowsAsync<InvalidOperationException>(() => cache.GetAsync(() => throw new InvalidOperationException()));
        Assert.Equal("a", await cache.GetAsync(() => Task.FromResult("a"))); // gate was released
        await Task.Delay(100);
        Assert.Equal("a", await cache.GetAsync(() => Task.FromResult<string>(null)));
        Assert.Equal("b", await cache.GetAsync(() => Task.FromResult("b")));
    }

    [Fact]
    public void TargetShareGateRejectsOnlyLiveNonTargets()
    {
        var pk = Fill(0xAB);
        var hex = Convert.ToHexString(pk);
        string[] others = [Hex('0')];
        Assert.True(Gate.ShouldReject(true, true, others, pk));
        Assert.False(Gate.ShouldReject(false, true, others, pk));
        Assert.False(Gate.ShouldReject(true, false, others, pk));
        Assert.False(Gate.ShouldReject(true, true, [], pk));
        Assert.False(Gate.ShouldReject(true, true, others, pk[..31]));
        Assert.False(Gate.ShouldReject(true, true, new HashSet<string> { hex.ToLowerInvariant() }, pk));
        Assert.False(Gate.ShouldReject(true, true, new HashSet<string> { hex }, pk));
        Assert.True(Gate.ShouldReject(true, true, new HashSet<string> { Hex('0') }, pk));
        Assert.False(Gate.ShouldReject(true, true, [Hex('1'), hex.ToLowerInvariant()], pk));
    }

    [Fact]
    public void TreeChainNormaliseTrimsZeroTailAndReportsShapeErrors()
    {
        byte[] a = Fill(1), b = Fill(2), z = new byte[32];
        var ok = TreeChainRules.Normalise([a, b, z, [], null], 0);
        Assert.True(ok.Ok);
        Assert.Equal(new[] { a, b }, ok.Nonces);

        string Err(IReadOnlyList<byte[]> n, int max = 0)
        {
            var r = TreeChainRules.Normalise(n, max);
            Assert.False(r.Ok);
            Assert.Empty(r.Nonces);
            return r.Error;
        }
        Assert.Equal("nonces is empty", Err(null));
        Assert.Contains("all entries were zero", Err([z, null]));
        Assert.Contains("nonces[1] is all zero but is not at the end", Err([a, z, b]));
        Assert.Equal("nonces[1] must be 32 bytes", Err([a, Fill(3, 31)]));
        Assert.Contains("nonces[2] repeats", Err([a, b, a]));
        Assert.Contains("maxDepth says 2", Err([a, b, Fill(3)], 2));
        Assert.True(TreeChainRules.Normalise([a, b, Fill(3)], 3).Ok);

        var many = Enumerable.Range(1, 129).Select(i => { var n = new byte[32]; n[0] = (byte)i; return n; }).ToList();
        Assert.Contains("maximum is 128", Err(many));
        Assert.True(TreeChainRules.Normalise(many.Take(128).ToList(), 0).Ok);
    }

    [Fact]
    public void TreeNodeMatchTickAndScoreRules()
    {
        Assert.Equal(50u, Tnm.JobFloorTick(null, 50));
        Assert.Equal(70u, Tnm.FloorTick(70, 50));
        Assert.Equal(0u, Tnm.FloorTick(-5, 50));
        Assert.True(Tnm.IsOurs(100, 5, 100, 5));
        Assert.False(Tnm.IsOurs(99, 5, 100, 5));
        Assert.False(Tnm.IsOurs(100, 6, 100, 5));
        Assert.True(Tnm.IsOurs(100, 6, 100, null));
    }

    [Fact]
    public void TreeNodeMatchSelectsByScoreThenAnchorElseByTick()
    {
        Tnm.Candidate A = new(1, 10, 5, 100), B = new(2, 12, 7, 100), C = new(3, 13, 7, 90),
            D = new(4, 14, 9, 80), E = new(5, 15, 9, 80);
        Tnm.Candidate[] kids = [A, B, C, D, E];
        Assert.Equal(new Tnm.Selection(K.None, null, 0, 0), Tnm.Select(null, 0, 5, 100));
        Assert.Equal(new Tnm.Selection(K.ByScore, A, 1, 5), Tnm.Select(kids, 0, 5, 100));
        Assert.Equal(new Tnm.Selection(K.ByScore, B, 2, 5), Tnm.Select(kids, 0, 7, 100));
        var amb = Tnm.Select(kids, 0, 9, 100);
        Assert.Equal(new Tnm.Selection(K.Ambiguous, null, 2, 5), amb);
        Assert.False(amb.Ok);
        Assert.Equal(new Tnm.Selection(K.None, null, 0, 5), Tnm.Select(kids, 0, 4, 100));

        var guess = Tnm.Select(kids, 12, null, 90); // A is before the floor; C sits in the job's anchor
        Assert.Equal(new Tnm.Selection(K.ByRecency, C, 4, 5), guess);
        Assert.True(guess.Ok);
        Assert.Equal(new Tnm.Selection(K.None, null, 0, 5), Tnm.Select(kids, 20, null, 90));
    }

    [Fact]
    public void TreeNodeMatchByScoreSkipsAChildBelowTheFloor()
    {
        Tnm.Candidate[] kids = [new(1, 510, 42, 500), new(2, 530, 40, 500), new(3, 540, 42, 600), new(4, 550, 30, 600)];
        Assert.Equal(new Tnm.Selection(K.ByScore, kids[2], 1, 4), Tnm.Select(kids, 520, 42, 500));
    }

    [Fact]
    public void ManualSubmitCsvTakesAHeaderNamedByAnyPubkeyAlias()
    {
        var r = Csv.Parse($"nonce,pk,seed,digest\n{Hex('A')},{Hex('B')},{Hex('C')},{Hex('D')}", 3);
        Assert.False(r.HasErrors);
        Assert.Equal(new ManualSubmitCsvRow(2, 3, Hex('B'), Hex('A'), Hex('C'), Hex('D'), 0, null), Assert.Single(r.Rows));
    }

    [Fact]
    public void ManualSubmitCsvParsesPositionalAndHeaderedRows()
    {
        Assert.Empty(Csv.Parse("  \n", 5).Rows);
        var r = Csv.Parse(
            $"# comment\r\n0x{Hex('a')} , {Hex('b')},{Hex('c')},{Hex('d')}, 42 , note here\n\n{Hex('A')},{Hex('B')},{Hex('C')},{Hex('D')},,,7", 5);
        Assert.False(r.HasErrors);
        Assert.Equal(Row(2, 5, 42, "note here"), r.Rows[0]);
        Assert.Equal(Row(4, 7, 0), r.Rows[1]);

        var h = Csv.Parse(
            $"Note;\"Public_Key\";Nonce;Mining Seed;digest;parent\n\"x;y \"\"q\"\"\";{Hex('a')};{Hex('b')};{Hex('c')};{Hex('d')};9", 1);
        Assert.False(h.HasErrors);
        Assert.Equal(Row(2, 1, 9, "x;y \"q\""), Assert.Single(h.Rows));
    }

    [Fact]
    public void ManualSubmitCsvReportsBadLinesAndKeepsGoodOnes()
    {
        string Line(string pk, string n = null, string parent = "1", string epoch = "2")
            => $"{pk},{n ?? Hex('b')},{Hex('c')},{Hex('d')},{parent},{epoch},z";
        var r = Csv.Parse(string.Join("\n",
            "pubkey,nonce,seed,anchordigest,parentid,epoch,foo",
            Line("abc"), Line(Hex('g')), Line(Hex('a'), n: ""), Line(Hex('a'), parent: "x"),
            Line(Hex('a'), epoch: "-1"), Line("", parent: "-2"), Line(Hex('a'))), 9);
        Assert.Equal(Row(8, 2, 1), Assert.Single(r.Rows));
        Assert.Equal(Enumerable.Range(1, 7), r.Errors.Select(e => e.LineNumber));
        Assert.StartsWith("unrecognised column(s): foo", r.Errors[0].Message);
        Assert.Equal("pubkey must be 64 hex chars (got 3)", r.Errors[1].Message);
        Assert.EndsWith("(got 64, and it contains non-hex characters)", r.Errors[2].Message);
        Assert.Equal("nonce is missing", r.Errors[3].Message);
        Assert.Equal("parentId 'x' is not a valid ulong", r.Errors[4].Message);
        Assert.Equal("epoch '-1' is not a valid epoch", r.Errors[5].Message);
        Assert.Equal("pubkey is missing; parentId '-2' is not a valid ulong", r.Errors[6].Message);

        var capped = Csv.Parse(string.Join("\n", Enumerable.Repeat($"{Hex('a')},{Hex('b')},{Hex('c')},{Hex('d')}", Csv.MaxRows + 2)), 0);
        Assert.Equal(Csv.MaxRows, capped.Rows.Count);
        Assert.StartsWith("row limit reached", Assert.Single(capped.Errors, e => e.LineNumber == Csv.MaxRows + 1).Message);
    }

    [Fact]
    public async Task MemoryCacheWithTrackingListsLiveEntriesOnly()
    {
        using var c = new MemoryCacheWithTracking();
        c.Set("a", 1);
        c.Set("b", "x", TimeSpan.FromMilliseconds(50));
        c.Set("s", 3);
        Assert.Equal(1, c.Get<int>("a"));
        Assert.Null(c.Get<string>("a")); // other type
        Assert.Equal(0, c.Get<int>("missing"));
        c.Remove("a");
        Assert.Null(c.Get("a"));
        c.Set("s", 4);
        c.Set("t", 1);
        c.Remove("t");
        c.Set("t", 2);
        await Task.Delay(200);
        Assert.Equal(new[] { ("s", (object)4), ("t", 2) }, c.GetAllEntries().OrderBy(e => e.Item1).ToArray()); // a removed, b expired, s replaced, t set again
    }

    [Fact]
    public void AntColonyMagicHashesSeedPubkeyAnchorWithSaltAndFrames()
    {
        byte[] seed = Fill(1), pub = Fill(2), anchor = Fill(3);
        var inputs = new List<byte[]>();
        byte[] K12(byte[] x) { inputs.Add(x.ToArray()); return x[..32]; }
        var salt = Encoding.ASCII.GetBytes(Ac.UpdInfMagicSalt);
        var expected = seed.Select((v, i) => i < salt.Length ? (byte)(v ^ salt[i]) : v).ToArray();

        Assert.Equal(expected, Magic.Compute(seed, pub, anchor, K12));
        Assert.Equal(seed.Concat(pub).Concat(anchor), inputs[0]);
        Assert.Equal(expected, inputs[1]);
        Assert.Equal(seed.Concat(pub).Concat(anchor).Concat(expected), Magic.BuildUpdInfFrame(seed, pub, anchor, K12));
    }

    [Fact]
    public void AntColonyMagicRejectsBadInputsAndHashLengths()
    {
        byte[] ok = Fill(1);
        Func<byte[], byte[]> k12 = x => x[..32];
        Assert.Equal("miningSeed", Assert.Throws<ArgumentException>(() => Magic.Compute(Fill(1, 31), ok, ok, k12)).ParamName);
        Assert.Equal("pubkey", Assert.Throws<ArgumentException>(() => Magic.Compute(ok, null, ok, k12)).ParamName);
        Assert.Equal("anchorTick", Assert.Throws<ArgumentException>(() => Magic.BuildUpdInfFrame(ok, ok, Fill(1, 33), k12)).ParamName);
        Assert.Throws<ArgumentNullException>(() => Magic.Compute(ok, ok, ok, null));
        Assert.Throws<InvalidOperationException>(() => Magic.Compute(ok, ok, ok, x => x[..16]));
        Assert.Throws<InvalidOperationException>(() => Magic.Compute(ok, ok, ok, x => x.Length == 96 ? x[..32] : null));
    }

    [Fact]
    public void EpochHelperMapsWeeksFromAnchorWithFloor()
    {
        var anchor = new DateTimeOffset(2022, 4, 20, 12, 0, 0, TimeSpan.Zero);
        Assert.Equal(1, Ep.GetEpochFor(anchor));
        Assert.Equal(1, Ep.GetEpochFor(anchor.AddDays(7).AddTicks(-1)));
        Assert.Equal(2, Ep.GetEpochFor(anchor.AddDays(7)));
        Assert.Equal(0, Ep.GetEpochFor(anchor.AddDays(-1)));
        Assert.Equal(anchor, Ep.GetEpochStart(1));
        Assert.Equal(Ep.GetEpochStart(229), Ep.GetEpochEnd(228));
        Assert.InRange(Ep.GetTimeRemaining(Ep.GetCurrentEpoch()), TimeSpan.Zero, TimeSpan.FromDays(7));
    }

    [Fact]
    public void MiningSeedRotationWindowArithmetic()
    {
        long i = Rot.Interval, t = 3 * i;
        Assert.Equal((t, t + i), (Rot.GetWindowStart(t), Rot.GetWindowEnd(t)));
        Assert.Equal((t - i, t), (Rot.GetWindowStart(t - 1), Rot.GetWindowEnd(t - 1)));
        Assert.True(Rot.IsRotationTick(t));
        Assert.False(Rot.IsRotationTick(t + 1));
        Assert.Equal(1, Rot.TicksUntilRotation(t - 1));
        Assert.Equal(i, Rot.TicksUntilRotation(t));
    }

    [Fact]
    public void ArrayForEachVisitsEveryPositionFirstDimensionFastest()
    {
        var seen = new List<string>();
        new[,] { { 1, 2, 3 }, { 4, 5, 6 } }.ForEach((a, p) => seen.Add($"{string.Join(",", p)}={a.GetValue(p)}"));
        Assert.Equal(new[] { "0,0=1", "1,0=4", "0,1=2", "1,1=5", "0,2=3", "1,2=6" }, seen);
        var calls = 0;
        new int[2, 0].ForEach((_, _) => calls++);
        Assert.Equal(0, calls);
    }

    [Fact]
    public void AntColonyParentIdAndKeyRules()
    {
        Assert.Equal((5UL << 32) | 7, Ac.ParentIdOf(5, 7));
        Assert.Equal(0UL, Ac.ParentIdOf(0, uint.MaxValue));
        Assert.Equal((1UL << 32) | uint.MaxValue, Ac.ParentIdOf(1, uint.MaxValue));
        Assert.Equal("AntColony:ChainNode:3:AB:CD", Ac.ChainNodeKey(3, "ab", "cD"));
        Assert.Equal(Ac.ProducedLutKey(3, "AB", "CD"), Ac.ProducedLutKey(3, "ab", "cd"));
        Assert.Equal(Ac.TreeInjectionActiveKey(3, "AB"), Ac.TreeInjectionActiveKey(3, "ab"));
    }

    [Theory]
    [InlineData("1.9.9", "2.0.0")]
    [InlineData("1.9.9", "1.10.0")]
    [InlineData("1.2.3", "1.2.4")]
    public void ElnetixVersionOrdersNumericallyByMajorMinorPatch(string low, string high)
    {
        ElnetixVersion l = new(low), h = new(high);
        Assert.True(h.IsGreater(l) && h.IsGreaterOrEqual(l) && h.CompareTo(l) > 0);
        Assert.False(l.IsGreater(h) || l.IsGreaterOrEqual(h) || l.CompareTo(h) >= 0);
    }

    [Fact]
    public void ElnetixVersionParsesAndEqualVersionsAreNotGreater()
    {
        ElnetixVersion v = new("1.10.2"), same = new(1, 10, 2);
        Assert.True(v.IsGreaterOrEqual(same) && !v.IsGreater(same) && v.CompareTo(same) == 0);
        Assert.Equal("1.2.0", new ElnetixVersion("1.2").VersionString);
        Assert.Equal("0.0.0", new ElnetixVersion((string)null).VersionString);
        Assert.True(new ElnetixVersion(0, 0, 1).CompareTo(null) > 0);
        Assert.Throws<FormatException>(() => new ElnetixVersion("v1.2"));
    }

    [Fact]
    public void EpochInfoParsesProtocolListAndEpochText()
    {
        var e = new EpochInfo(3, "[1,2,3]", "228", 12345);
        Assert.Equal(new List<int> { 1, 2, 3 }, e.AllowedProtocols);
        Assert.Equal(228, e.Number);
        Assert.Throws<FormatException>(() => new EpochInfo(1, "[1]", "x", 0));
        Assert.ThrowsAny<JsonException>(() => new EpochInfo(1, "nope", "1", 0));
    }
}
