namespace li.zalronex.lib.model.Configuration;

public enum WorkerCategory
{
    /// <summary>
    /// for all cpu category worker - means not ucsig the compiled cuda libarys
    /// </summary>
    CPU = 0,

    /// <summary>
    /// for all gpu category worker - cuda libarys needed 
    /// </summary>
    GPU = 1,
}
