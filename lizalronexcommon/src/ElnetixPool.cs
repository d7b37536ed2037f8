using System;

namespace li.zalronex.common;

/// <summary>
/// The built-in ELNETIX mining pool, identified by a constant user id.
/// </summary>
public static class ElnetixPool
{
    /// <summary>The pool's fixed user id.</summary>
    public static readonly Guid UserId = Guid.Parse("e328e714-0157-45e1-9d95-2ad3345afb95");
}
