using li.zalronex.common.Model.Messages;
using li.zalronex.lib.model.Interfaces.Training;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Training;

public class SubmitSolutionRequest : BaseMessage, ISubmitSolutionRequest
{
    public DateTime? LocalCreatedDate { get; set; }
    public string DeviceId { get; set; }
    public int Epoch { get; set; }
    public byte[] PublicKey { get; set; }
    public byte[] Solution { get; set; }
    public byte[] RandomMiningSeed { get; set; } = new byte[0];

    [Obsolete]
    public double? SecondsToScorePoint { get; set; }

    [Obsolete]
    public int? IterationsPerSeoncForScorePoint { get; set; }

    [Obsolete]
    public int? Score { get; set; }

    public SubmitSolutionRequest() : base(MessageType.SolutionSubmitRequest)
    {
    }
    public SubmitSolutionRequest(string deviceId) : base(MessageType.SolutionSubmitRequest)
    {
        DeviceId = deviceId;
    }

    public byte[] GetStatsData()
    {
        return PublicKey.Concat(Solution).Concat(RandomMiningSeed).ToArray();
    }

    public byte[] GetMd5Hash()
    {
        using var md5 = System.Security.Cryptography.MD5.Create();
        return md5.ComputeHash(PublicKey.Concat(Solution).Concat(RandomMiningSeed).ToArray());
    }
}
