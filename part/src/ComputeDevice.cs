public sealed class ComputeDevice
{
    public string Name { get; set; }
}
