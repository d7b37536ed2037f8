public sealed class FilterHolder
{
}
