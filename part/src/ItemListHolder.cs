using System.Collections.Generic;

public sealed class ItemListHolder
{
    public List<ProcessorState> Chains { get; set; }
    private List<ProcessorState> previousItems;
}
