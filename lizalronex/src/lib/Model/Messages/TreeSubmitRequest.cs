using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;
using System.Collections.Generic;

namespace li.zalronex.lib.Model.Messages;

public sealed class TreeSubmitRequest : BaseMessage
{
    public TreeSubmitRequest() : base(MessageType.TreeSubmitRequest)
    {
    }

    public int Epoch { get; set; }
    public List<TreeChainSubmission> Chains { get; set; } = new();
}
