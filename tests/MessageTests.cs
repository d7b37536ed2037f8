using System.Text.Json;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Configuration;
using li.zalronex.lib.model.Interfaces.Messaging;
using Xunit;

public class MessageTests
{
    [Fact]
    public void ClientMessagesKeepTheirTypeThroughJson()
    {
        var seed = JsonSerializer.Deserialize<MiningRandomSeed>(JsonSerializer.Serialize(new MiningRandomSeed { Seed = "AB", Epoch = 3 }));
        Assert.Equal(MessageType.MiningRandomSeed, seed.MessageType);
        Assert.Equal(("AB", 3), (seed.Seed, seed.Epoch));
        var submit = JsonSerializer.Deserialize<TreeSubmitRequest>(JsonSerializer.Serialize(new TreeSubmitRequest { Chains = { new TreeChainSubmission { AnchorTick = 7, Wtri = "1,2" } } }));
        Assert.Equal(MessageType.TreeSubmitRequest, submit.MessageType);
        Assert.Equal(7, submit.Chains[0].AnchorTick);
    }
}
