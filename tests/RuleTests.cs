using System.Globalization;
using li.zalronex.common;
using Xunit;

public class RuleTests
{
    static readonly Guid Job = Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e");
    static readonly DateTime T0 = new(2025, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    [Fact]
    public void AnchorResolutionVerifiesWarnsOrRejects()
    {
        var known = new List<(uint, string)> { (100, "AA11"), (200, "BB22") };
        Assert.False(AnchorResolution.Resolve(200, " ", known, 300).Ok);
        Assert.False(AnchorResolution.Resolve(301, "CC33", known, 300).Ok); // future tick
        var verified = AnchorResolution.Resolve(null, "bb22", known, 300); // digest match ignores case
        Assert.Equal((200, true, true, null), (verified.AnchorTick, verified.Verified, verified.Ok, verified.Warning));
        Assert.True(AnchorResolution.Resolve(200, "BB22", known, 300).Verified);
        Assert.False(AnchorResolution.Resolve(100, "BB22", known, 300).Ok); // claim disagrees with digest
        Assert.False(AnchorResolution.Resolve(null, "CC33", known, 300).Ok); // unknown digest, no claim
        Assert.False(AnchorResolution.Resolve(0, "CC33", null, 300).Ok); // 0 is no claim
        var warned = AnchorResolution.Resolve(500, "CC33", known, 0); // currentTick 0 disables the future check
        Assert.Equal((500, false, true), (warned.AnchorTick, warned.Verified, warned.Ok));
        Assert.NotNull(warned.Warning);
    }

    [Fact]
    public void AnchorScopeKeepsParentOnlyForTheCurrentEpoch()
    {
        Assert.Equal(5UL, AnchorScope.Effective(5, 3, 3));
        Assert.Null(AnchorScope.Effective(null, 3, 3));
        Assert.Null(AnchorScope.Effective(5, 2, 3));
        Assert.Null(AnchorScope.Effective(5, null, 3));
    }

    [Fact]
    public void ApiKeyScopesParseAndMatchWholeTokens()
    {
        Assert.Equal(new[] { "mining:read", "tree:submit" }, ApiKeyToken.ParseScopes(" Mining:Read,, tree:submit;MINING:READ  tree:submit"));
        Assert.Empty(ApiKeyToken.ParseScopes(null));
        Assert.Equal("mining:read,tree:submit", ApiKeyToken.FormatScopes(["MINING:READ", "tree:submit mining:read"]));
        Assert.Equal("", ApiKeyToken.FormatScopes(null));
        Assert.True(ApiKeyToken.HasScope("mining:read, TREE:SUBMIT", "tree:submit"));
        Assert.False(ApiKeyToken.HasScope("tree:submit-bypass", ApiKeyToken.ScopeTreeSubmit));
        Assert.False(ApiKeyToken.HasScope("tree:submit", " "));
        Assert.False(ApiKeyToken.HasScope(null, "tree:submit"));
    }

    [Fact]
    public void ApiKeysAreMintedHashedAndRecognised()
    {
        var key = ApiKeyToken.Generate();
        Assert.StartsWith(ApiKeyToken.Prefix, key);
        Assert.Equal(47, key.Length); // 32 bytes, unpadded base64
        Assert.DoesNotContain(key, ch => ch is '+' or '/' or '=');
        Assert.NotEqual(key, ApiKeyToken.Generate());
        Assert.True(ApiKeyToken.LooksLikeKey(key));
        Assert.False(ApiKeyToken.LooksLikeKey("qpc_" + new string('a', 20)));
        Assert.True(ApiKeyToken.LooksLikeKey("qpc_" + new string('a', 21)));
        Assert.False(ApiKeyToken.LooksLikeKey("QPC_" + new string('a', 30)));
        Assert.False(ApiKeyToken.LooksLikeKey(null));
        Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", ApiKeyToken.Hash("abc"));
        Assert.Equal("", ApiKeyToken.Hash(""));
        Assert.Equal(key[..12], ApiKeyToken.DisplayPrefix(key));
        Assert.Equal("qpc_ab", ApiKeyToken.DisplayPrefix("qpc_ab"));
        Assert.Equal("", ApiKeyToken.DisplayPrefix(null));
    }

    [Fact]
    public void BroadcastVerdictIsFatalOnlyForKnownRefusals()
    {
        Assert.Null(BroadcastVerdict.Fatal(null, "not-validated"));
        Assert.Null(BroadcastVerdict.Fatal(true, "not-validated"));
        Assert.Null(BroadcastVerdict.Fatal(false, " "));
        Assert.Equal("the share is obsolete (stale) and cannot become current again", BroadcastVerdict.Fatal(false, "OBSOLETE:stale"));
        Assert.Contains("network threshold", BroadcastVerdict.Fatal(false, "above-network-threshold"));
        Assert.Contains("as a share rather than a solution", BroadcastVerdict.Fatal(false, "downgraded-to-share"));
        Assert.Contains("validator did not accept", BroadcastVerdict.Fatal(false, "not-validated"));
        Assert.Contains("nothing to broadcast", BroadcastVerdict.Fatal(false, "not-a-solution"));
        Assert.Null(BroadcastVerdict.Fatal(false, "Not-Validated")); // the switch matches exactly
        Assert.Null(BroadcastVerdict.Fatal(false, "timeout"));
    }

    [Fact]
    public void ChainNodeAuthorisationRoundTripsAndRejectsMalformed()
    {
        var withScore = new ChainNodeAuthorisation(Job, 7, 42);
        Assert.Equal($"{Job:D}|7|42", withScore.ToString());
        Assert.True(ChainNodeAuthorisation.TryParse(withScore.ToString(), out var back));
        Assert.Equal(withScore, back);
        Assert.Equal($"{Job:D}|7", new ChainNodeAuthorisation(Job, 7).ToString());
        Assert.True(ChainNodeAuthorisation.TryParse($"{Job:D}|7", out back));
        Assert.Equal(new ChainNodeAuthorisation(Job, 7), back);
        foreach (var score in new[] { "-5", "0" }) // not positive reads as absent
        {
            Assert.True(ChainNodeAuthorisation.TryParse($"{Job:D}|7|{score}", out back));
            Assert.Null(back.ParentScore);
        }
        foreach (var bad in new[] { "", $"{Job:D}", $"{Job:D}|7|1|2", "nope|7", $"{Job:D}|+7", $"{Job:D}| 7", $"{Job:D}|7|4x" })
            Assert.False(ChainNodeAuthorisation.TryParse(bad, out _), bad);
    }

    [Fact]
    public void ComputorRevenueSwitchesDonationTableAtBurnEpoch()
    {
        Assert.Equal(0.363285, ComputorRevenueMath.GetKeepFactor(226), 9);
        Assert.Equal(0.1816425, ComputorRevenueMath.GetKeepFactor(227), 9);
        Assert.Equal(537_403_845L, ComputorRevenueMath.GetEffectiveMaxPerComputor(226));
        Assert.Equal(268_701_922L, ComputorRevenueMath.GetEffectiveMaxPerComputor(227));
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("donations −55.00% −8.00% −12.25%", ComputorRevenueMath.GetDonationSummary(226));
            Assert.Equal("donations −77.50% −8.00% −12.25%", ComputorRevenueMath.GetDonationSummary(227));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void ExploreNoPickReasonTellsEmptyFromExcluded()
    {
        var pick = new ExploreCandidate(1, "a", 1, 5, 0, T0);
        Assert.Equal("", new ExploreDecision("a", pick, 0, 0, 0).NoPickReason());
        Assert.Contains("no parent of its own", new ExploreDecision("a", null, 0, 2, 2).NoPickReason());
        Assert.Equal("all 3 candidate(s) excluded — 1 on the current branch, 2 already explored",
            new ExploreDecision("a", null, 3, 1, 2).NoPickReason());
        Assert.Equal("all 4 candidate(s) excluded", new ExploreDecision("a", null, 4, 0, 0).NoPickReason());
    }

    [Fact]
    public void AutoExplorePicksBestCandidateOffBranchAndUnexplored()
    {
        ExploreCandidate C(ulong p, int score, int? depth, DateTime at) => new(p, "o", score, 5, depth, at);
        var cands = new Dictionary<string, IReadOnlyList<ExploreCandidate>>
        {
            // score first, then deepest (null depth last), then oldest, then parent id
            ["a"] = [C(6, 99, 9, T0), C(4, 40, null, T0), C(3, 30, 9, T0), C(5, 40, 0, T0.AddHours(1)), C(2, 20, 9, T0), C(1, 10, 9, T0)],
            ["b"] = [C(1, 5, 3, T0.AddHours(1)), C(9, 5, 3, T0), C(7, 5, 3, T0)],
        };
        var list = AutoExplorePlanner.Plan(["a", "b", "c"], pk => cands.GetValueOrDefault(pk),
            pk => pk == "a" ? new HashSet<ulong> { 1, 2 } : null,
            pk => pk == "a" ? new HashSet<ulong> { 2, 3 } : null);
        Assert.Equal((5UL, 6, 2, 1), (list[0].Chosen.ParentId, list[0].Considered, list[0].ExcludedAncestor, list[0].ExcludedAlreadyExplored));
        Assert.Equal((7UL, 3, 0, 0), (list[1].Chosen.ParentId, list[1].Considered, list[1].ExcludedAncestor, list[1].ExcludedAlreadyExplored));
        Assert.Equal(("c", false, 0), (list[2].PubkeyHex, list[2].HasPick, list[2].Considered));
        Assert.Equal(0, Assert.Single(AutoExplorePlanner.Plan(["x"], null, null, null)).Considered);
        Assert.Empty(AutoExplorePlanner.Plan(null, null, null, null));
    }

    [Fact]
    public void LStepDownHoldsAtFloorOrUntilIntervalElseSteps()
    {
        var ten = TimeSpan.FromMinutes(10);
        var d = LStepDownPlanner.Decide(null, 3, T0, ten, 3);
        Assert.Equal((LStepAction.Hold, 3u), (d.Action, d.NewL));
        Assert.Equal(LStepAction.Hold, LStepDownPlanner.Decide(null, 1, T0, ten, 0).Action); // floor clamps up to 1
        d = LStepDownPlanner.Decide(null, 11, T0, ten, 20); // floor clamps down to 10
        Assert.Equal((LStepAction.Step, 10u), (d.Action, d.NewL));
        Assert.Equal(LStepAction.Hold, LStepDownPlanner.Decide(null, 5, T0, TimeSpan.Zero, 2).Action);
        Assert.Equal(new LStepDecision(LStepAction.Step, 4, "first step this epoch"), LStepDownPlanner.Decide(null, 5, T0, ten, 2));
        d = LStepDownPlanner.Decide(T0, 5, T0.AddMinutes(6), ten, 2);
        Assert.Equal((LStepAction.Hold, 5u), (d.Action, d.NewL));
        Assert.EndsWith("min until next step", d.Reason);
        Assert.Equal(new LStepDecision(LStepAction.Step, 4, "step interval elapsed"), LStepDownPlanner.Decide(T0, 5, T0.Add(ten), ten, 2));
    }

    [Fact]
    public void MiningTargetResolvesPerIdOverGlobalAndComparesStrictly()
    {
        Assert.Equal(5, MiningTargetRule.Resolve(5, 100));
        Assert.Equal(0, MiningTargetRule.Resolve(-3, 100)); // negative per-id clamps, no fall-through
        Assert.Equal(100, MiningTargetRule.Resolve(null, 100));
        Assert.Equal(0, MiningTargetRule.Resolve(null, -1));
        Assert.True(MiningTargetRule.ShouldKeepMining(11, 10));
        Assert.False(MiningTargetRule.ShouldKeepMining(10, 10));
    }
}
