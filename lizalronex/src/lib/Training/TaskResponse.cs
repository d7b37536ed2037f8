using li.zalronex.common.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.lib.Training;

public class TaskResponse : BaseMessage, ITaskResponse
{
    public static int GetMaxKeepDuration()
    {
        return new Random().Next(ITaskResponse.MiningKeepSeedDuration, Convert.ToInt32(ITaskResponse.MiningKeepSeedDuration * 1.5));
    }

    public TaskResponse() : base(MessageType.TaskResponse)
    {

    }

    public TaskResponse(int epoch, string identity, byte[] targetBinaryHash, byte[] publicKey, int? numberOfThreads = null) : base(MessageType.TaskResponse)
    {
        Epoch = epoch;
        PublicKey = publicKey;
        Identity = identity;
        MinerHash = targetBinaryHash;
        MaxKeepDuration = GetMaxKeepDuration();
        AmountOfThreads = numberOfThreads;
    }

    public int Epoch { get; set; }
    public byte[] PublicKey { get; set; }
    public string Identity { get; set; }
    public byte[] MinerHash { get; set; }
    public int MaxKeepDuration { get; set; } = ITaskResponse.MiningKeepSeedDuration;
    public int? AmountOfThreads { get; set; }
    public string RandomMiningSeed { get; set; }
    public int? UseAlgorithm { get; set; }
}
