#nullable enable
using System.Reflection;
using li.zalronex.lib.Model.Messages;
using li.zalronex.lib.model.Interfaces.Messaging;
using li.zalronex.lib.model.Interfaces.Training;


namespace li.zalronex.lib.Model.Messages;
//new fields should be nullable, default property values to avoid incompatiblity between different versions of client updaters and tool

[Obfuscation(Feature = "properties renaming")]
public class XmrSolutionMessage : BaseMessage, ICustomMiningTask
{
    public XmrSolutionMessage()
        : base(MessageType.XmrSolution)
    {
        this.MessageVersion = 3;
    }

    public ulong TaskIndex { get; set; } //8
    public ushort ComputorIndex { get; set; } //2
    public uint Nonce { get; set; } //4
    public uint ExtraNonce { get; set; } //4
    public byte[] Result { get; set; } //32

    public string User { get; set; } //string
    public string RigId { get; set; } //string

    public ulong Diff { get; set; } //8
    public ulong? Target { get; set; } //8
    public bool? IsUpstreamSolution { get; set; } //was new in message version 2
}
