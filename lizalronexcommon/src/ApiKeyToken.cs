using System.Security.Cryptography;
using System.Text;

namespace li.zalronex.common;

/// <summary>
/// Mints, hashes, and inspects machine API keys (<c>qpc_</c> tokens).
///
/// A raw key is shown to its owner exactly once; only its SHA-256 hash, a short prefix (for display)
/// and the scope list are persisted. Verification goes through the hash, so a leaked database never
/// leaks a working key.
/// </summary>
public static class ApiKeyToken
{
    /// <summary>All raw keys carry this prefix. It also lets sloppy clients pass a key as the admin
    /// token and have the API recognise it as one rather than as a (wrong) admin secret.</summary>
    public const string Prefix = "qpc_";

    /// <summary>32 random bytes before encoding — 256 bits, far beyond what an online attacker can
    /// guess within the rate limit.</summary>
    private const int SecretBytes = 32;

    /// <summary>How much of the raw key is stored for display ("qpc_abcdefg…").</summary>
    public const int DisplayPrefixLength = 12;

    public const string ScopeSolutionsSubmit = "solutions:submit";
    public const string ScopeSolutionsOverride = "solutions:override";
    public const string ScopeMiningRead = "mining:read";
    public const string ScopeTreeSubmit = "tree:submit";

    /// <summary>Scopes the registry accepts. Listed so a typo in an issuance request is an error rather
    /// than a key that silently matches nothing.</summary>
    public static readonly IReadOnlyList<string> KnownScopes =
        [ScopeMiningRead, ScopeSolutionsSubmit, ScopeSolutionsOverride, ScopeTreeSubmit];

    /// <summary>Mints a new raw key: <see cref="Prefix"/> followed by URL-safe base64 of fresh randomness.</summary>
    public static string Generate()
    {
        var bytes = RandomNumberGenerator.GetBytes(SecretBytes);
        var secret = Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        return Prefix + secret;
    }

    /// <summary>SHA-256 of the raw key, upper-cased hex — the form the registry keys on.</summary>
    public static string Hash(string rawKey)
    {
        if (string.IsNullOrEmpty(rawKey)) return string.Empty;
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(rawKey)));
    }

    /// <summary>The first <see cref="DisplayPrefixLength"/> characters, stored so the operator can tell
    /// issued keys apart without the registry ever holding a recoverable secret.</summary>
    public static string DisplayPrefix(string rawKey)
        => string.IsNullOrEmpty(rawKey) ? string.Empty : rawKey[..Math.Min(DisplayPrefixLength, rawKey.Length)];

    /// <summary>
    /// True when the candidate is shaped like a key we minted. Used to route a bearer token: something
    /// that looks like a key is authenticated through the registry, anything else is treated as an
    /// admin operator token.
    /// </summary>
    public static bool LooksLikeKey(string? candidate)
        => !string.IsNullOrWhiteSpace(candidate)
           && candidate.StartsWith(Prefix, StringComparison.Ordinal)
           && candidate.Length > Prefix.Length + 20;

    /// <summary>Splits a comma/space separated scope string, dropping empties and duplicates.</summary>
    public static string[] ParseScopes(string? scopes)
    {
        if (string.IsNullOrWhiteSpace(scopes)) return [];
        return scopes
            .Split([',', ' ', ';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(s => s.ToLowerInvariant())
            .Distinct()
            .ToArray();
    }

    public static string FormatScopes(IEnumerable<string>? scopes)
        => scopes == null ? string.Empty : string.Join(",", ParseScopes(string.Join(",", scopes)));

    /// <summary>True when the scope string names the required scope. Matching is case-insensitive and
    /// whole-token only — "tree:submit-bypass" must not satisfy "tree:submit".</summary>
    public static bool HasScope(string? scopes, string required)
    {
        if (string.IsNullOrWhiteSpace(required)) return false;
        return ParseScopes(scopes).Any(s => string.Equals(s, required, StringComparison.OrdinalIgnoreCase));
    }
}
