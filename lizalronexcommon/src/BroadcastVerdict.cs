using System;

namespace li.zalronex.common;

/// <summary>
/// Turns a task's broadcast verdict into a fatal reason, when it is one.
/// For any other reason, including no reason given at all or a verdict that is not a refusal,
/// there is no fatal verdict.
/// </summary>
public static class BroadcastVerdict
{
    /// <summary>
    /// The verdict in plain words naming what actually happened,
    /// or <c>null</c> when the verdict is not fatal, either not decided yet or a reason that is
    /// not one of the known fatal ones.
    /// </summary>
    public static string Fatal(bool? broadcast, string reason)
    {
        // Only an explicit false is a refusal. Null (not decided) and true give no fatal verdict.
        if (broadcast != false) return null;
        if (string.IsNullOrWhiteSpace(reason)) return null;
        // The prefix match ignores case, but the switch below matches exactly. "obsolete:stale"
        // gives "the share is obsolete (stale) …".
        if (reason.StartsWith("obsolete:", StringComparison.OrdinalIgnoreCase))
            return "the share is obsolete (" + reason["obsolete:".Length..]
                 + ") and cannot become current again";
        return reason switch
        {
            "above-network-threshold" => "its score is above the network threshold, so the network would reject it",
            "downgraded-to-share" => "it was recorded as a share rather than a solution, so it is never broadcast",
            "not-validated" => "the validator did not accept it",
            "not-a-solution" => "it was not accepted as a solution, so there is nothing to broadcast",
            _ => null,
        };
    }
}
