/// <summary>One chain of a POST /tree/submit body.</summary>
public sealed class ProcessorState
{
    public int ChainAnchorTick { get; set; }
    public string Wtri { get; set; }
}
