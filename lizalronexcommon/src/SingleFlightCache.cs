namespace li.zalronex.common;

/// <summary>
/// A single-value cache with a refresh deadline.
///
/// <list type="number">
///   <item>Only one caller at a time refreshes. Callers that arrive during a
///         refresh wait for it and are then served its result, so a burst
///         past expiry causes one upstream request.</item>
///   <item>A refresh that returns <c>null</c> keeps the previous value.</item>
///   <item>After any refresh attempt, no further attempt is made until the
///         retry delay has passed. In the meantime callers get the held
///         value, which may be stale or <c>null</c>.</item>
/// </list>
/// </summary>
public sealed class SingleFlightCache<T> where T : class
{
    private readonly TimeSpan _ttl;
    private readonly TimeSpan _retryAfterFailure;

    private readonly SemaphoreSlim _gate = new(1, 1);
    private T? _value;
    private DateTime _refreshedUtc = DateTime.MinValue;
    private DateTime _lastAttemptUtc = DateTime.MinValue;

    /// <param name="ttl">How long a successful refresh is believed.</param>
    /// <param name="retryAfterFailure">
    /// How long after a refresh attempt no new attempt is made. Defaults to one second.
    /// </param>
    public SingleFlightCache(TimeSpan ttl, TimeSpan? retryAfterFailure = null)
    {
        _ttl = ttl;
        _retryAfterFailure = retryAfterFailure ?? TimeSpan.FromSeconds(1);
    }

    /// <summary>How old the held value is, or <see cref="TimeSpan.MaxValue"/> before the first.</summary>
    public TimeSpan Age => _value is null ? TimeSpan.MaxValue : DateTime.UtcNow - _refreshedUtc;

    /// <summary>
    /// Returns the current value, running <paramref name="refresh"/> first
    /// when the held one is past its TTL. <c>null</c> before the first
    /// successful refresh means there is no value yet.
    /// </summary>
    public async Task<T?> GetAsync(Func<Task<T?>> refresh)
    {
        var snapshot = _value;
        if (snapshot is not null && DateTime.UtcNow - _refreshedUtc < _ttl)
            return snapshot;

        await _gate.WaitAsync();
        try
        {
            // The caller ahead of us may have refreshed while we waited.
            if (_value is not null && DateTime.UtcNow - _refreshedUtc < _ttl)
                return _value;

            // Checked after the gate, so a burst that all saw the same
            // past-TTL value pays once.
            if (DateTime.UtcNow - _lastAttemptUtc < _retryAfterFailure)
                return _value;

            _lastAttemptUtc = DateTime.UtcNow;
            var fresh = await refresh();
            if (fresh is not null)
            {
                _value = fresh;
                _refreshedUtc = DateTime.UtcNow;
            }
            // A failed refresh leaves the previous value — and age untouched,
            // so the next caller past the retry delay tries again. The retry
            // is bounded by the delay, not by the TTL.
            return _value;
        }
        finally
        {
            _gate.Release();
        }
    }
}
