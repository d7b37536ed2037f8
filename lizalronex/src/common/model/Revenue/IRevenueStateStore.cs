using li.zalronex.lib.model.Revenue;

namespace li.zalronex.common.model.Revenue;

/// <summary>
/// Per-store state persistence for resumable revenue calculation.
/// May persist to file, DB, or any other backend — callers view it as a generic store.
/// </summary>
public interface IRevenueStateStore
{
    /// <summary>
    /// Get the current state for a store. Returns a new state if none exists.
    /// </summary>
    RevenueCalculationState GetRevenueCalculationState(string storeName);

    /// <summary>
    /// Persist the state for a store.
    /// </summary>
    void SetRevenueCalculationState(string storeName, RevenueCalculationState state);
}
