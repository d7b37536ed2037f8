using System.Collections.Generic;

public sealed class ItemListHolder
{
    private List<ProcessorState> items;
    private List<ProcessorState> previousItems;
}
