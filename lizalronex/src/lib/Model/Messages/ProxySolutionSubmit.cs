using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.Training;
using System.Reflection;

namespace li.zalronex.lib.Model.Messages
{
    [Obfuscation(Feature = "properties renaming")]
    public class SolutionSubmitResponse : BaseMessage
    {
        public SolutionSubmitResponse() : base(MessageType.SolutionSubmitResponse)
        {
        }
        public bool Success { get; set; }
        public string? Message { get; set; }
        public byte[]? Solution { get; set; }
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
}
