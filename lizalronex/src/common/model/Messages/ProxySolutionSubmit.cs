using li.zalronex.common.Model.Messages;
using li.zalronex.common.Training;
using System.Reflection;
using li.zalronex.lib.model.Interfaces.Messaging;

namespace li.zalronex.common.Model.Messages;

[Obfuscation(Feature = "properties renaming")]
public class SolutionSubmitResponse : BaseMessage
{
    public SolutionSubmitResponse() : base(MessageType.SolutionSubmitResponse)
    {
    }

    public bool Success { get; set; }
    public string Message { get; set; }
    public byte[] Solution { get; set; }
}

[Obfuscation(Feature = "properties renaming")]
public class ProxySolutionSubmit : BaseMessage
{
    public ProxySolutionSubmit() : base(MessageType.ProxySolutionSubmit)
    {
    }

    public string SubUserId { get; set; }
    public SubmitSolutionRequest SubmitSolutionRequest { get; set; }
}

[Obfuscation(Feature = "properties renaming")]
public class ProxyStatsRequest : BaseMessage
{
    public ProxyStatsRequest() : base(MessageType.ProxyStatsRequest)
    {
    }

    public int? Epoch { get; set; }
}

[Obfuscation(Feature = "properties renaming")]
public class SubUserStat
{
    public string SubUserId { get; set; }
    public int Shares { get; set; }
    public int InvalidShares { get; set; }
    public int Solutions { get; set; }
}

[Obfuscation(Feature = "properties renaming")]
public class ProxyStatsResponse : BaseMessage
{
    public DateTime Created { get; set; } = DateTime.UtcNow;
    public ProxyStatsResponse() : base(MessageType.ProxyStatsResponse)
    {
    }

    public int Epoch { get; set; }
    public int Shares { get; set; }
    public int InvalidShares { get; set; }
    public int Solutions { get; set; }
    public List<SubUserStat> SubUsers { get; set; }
}
