using System.Collections.Concurrent;

/// <summary>Anchors of the tree chains that the pool persisted, as recorded by the local API.</summary>
public sealed class ChainStore
{
    private readonly ConcurrentDictionary<uint, CacheEntryInfo> _anchors = new();

    public int Count => _anchors.Count;

    public void Record(CacheEntryInfo anchor) => _anchors[anchor.Tick] = anchor;

    public CacheEntryInfo? Latest => _anchors.Values.OrderByDescending(a => a.Tick).FirstOrDefault();
}
