/*
 * Wraps a MemoryCache and keeps a separate set of its keys, so that current entries can be listed
 * as key and value pairs. Set and Remove change the cache and the key set together under one lock.
 * Each stored entry carries an eviction callback that drops its key once the entry is gone.
 * GetAllEntries walks the key set and returns only keys still found in the cache. Reads through
 * Get take no lock.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace li.zalronex.common;

public class MemoryCacheWithTracking : IDisposable
{
    private readonly MemoryCache _cache;
    private readonly HashSet<string> _keys; // Track keys on your own
    private readonly object _lock = new();

    public MemoryCacheWithTracking()
    {
        _cache = new MemoryCache(new MemoryCacheOptions());
        _keys = new HashSet<string>();
    }

    public void Set<T>(string key, T value, TimeSpan? expiration = null)
    {
        lock (_lock)
        {
            var options = new MemoryCacheEntryOptions
            {
                PostEvictionCallbacks = {new PostEvictionCallbackRegistration
                {
                    // Runs when an entry leaves the cache. It takes the same lock, so the set is
                    // never changed concurrently; a key set again meanwhile stays listed.
                    EvictionCallback = (evictedKey, evictedValue, reason, state) =>
                    {
                        lock (_lock)
                        {
                            if (!_cache.TryGetValue(evictedKey, out _))
                                _keys.Remove(evictedKey.ToString());
                        }
                    }
                }}
            };
            if (expiration.HasValue)
                options.SetAbsoluteExpiration(expiration.Value);

            _cache.Set(key, value, options);
            _keys.Add(key);
        }
    }

    public object Get(string key) => _cache.Get(key);
    /// <summary>
    /// A missing key and a stored value of a different type both give default(T).
    /// </summary>
    public T Get<T>(string key) => _cache.TryGetValue(key, out T value) ? value : default;

    public void Remove(string key)
    {
        lock (_lock)
        {
            _cache.Remove(key);
            _keys.Remove(key);
        }
    }

    public IEnumerable<(string key, object value)> GetAllEntries()
    {
        lock (_lock)
        {
            foreach (var key in _keys)
            {
                // A listed key can outlive its entry until the eviction callback runs, so
                // TryGetValue filters it out here.
                if (_cache.TryGetValue(key, out var value))
                    yield return (key, value);
            }
        }
    }

    public void Dispose() => _cache.Dispose();
}
