using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace li.zalronex.common;

/// <summary>
/// The identity inputs for one off-tick / manual share. Hex fields are 64-character hex, normalised to
/// upper case. <see cref="Comment"/> is an optional free-text annotation.
/// </summary>
public sealed record ManualSubmitCsvRow(
    int LineNumber,
    int Epoch,
    string PubkeyHex,
    string NonceHex,
    string MiningSeedHex,
    string AnchorTickDigestHex,
    ulong ParentId,
    string? Comment);

/// <summary>A line the parser rejected, with the reason. <see cref="LineNumber"/> is 1-based.</summary>
public sealed record ManualSubmitCsvError(int LineNumber, string Line, string Message);

/// <summary>The fully parsed batch: the rows that validated and the per-line errors for the rest.</summary>
public sealed record ManualSubmitCsvResult(
    IReadOnlyList<ManualSubmitCsvRow> Rows,
    IReadOnlyList<ManualSubmitCsvError> Errors)
{
    public bool HasErrors => Errors.Count > 0;
}

/// <summary>
/// Parser for the dashboard's manual-share "paste a CSV" dialog: an optional leading header line (recognised
/// by a <c>pubkey</c> column), otherwise positional columns, and lenient — a bad row is reported but
/// doesn't abort the batch. Pure, no I/O.
/// </summary>
public static class ManualSubmitCsv
{
    /// <summary>Hard cap on rows per paste — a guard, nothing derived (late manual submits are a trickle).</summary>
    public const int MaxRows = 1000;

    private const int HexLen = 64;

    /// <summary>
    /// Column aliases, keyed by the normalised (quote/whitespace/underscore-removed, case-insensitive) header
    /// token, mapped to the canonical field name. Several synonyms are accepted per column.
    /// </summary>
    private static readonly Dictionary<string, string> HeaderAliases = new(StringComparer.OrdinalIgnoreCase)
    {
        ["pubkey"] = "pubkey", ["publickey"] = "pubkey", ["pk"] = "pubkey",
        ["nonce"] = "nonce",
        ["miningseed"] = "miningseed", ["seed"] = "miningseed", ["randomminingseed"] = "miningseed",
        ["anchortickdigest"] = "anchortickdigest", ["anchordigest"] = "anchortickdigest", ["digest"] = "anchortickdigest",
        ["parentid"] = "parentid", ["parent"] = "parentid",
        ["comment"] = "comment", ["note"] = "comment",
        ["epoch"] = "epoch",
    };

    private static readonly string[] PositionalOrder = ["pubkey", "nonce", "miningseed", "anchortickdigest", "parentid", "comment", "epoch"];

    public static ManualSubmitCsvResult Parse(string? csv, int defaultEpoch)
    {
        var rows = new List<ManualSubmitCsvRow>();
        var errors = new List<ManualSubmitCsvError>();
        if (string.IsNullOrWhiteSpace(csv))
            return new ManualSubmitCsvResult(rows, errors);

        var lines = csv.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        var delimiter = DetectDelimiter(lines);
        string[]? headerMap = null;      // canonical field per column, in order — '' for an ignored column
        var sawData = false;

        for (var i = 0; i < lines.Length; i++)
        {
            var lineNo = i + 1;
            var raw = lines[i];
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith('#'))
                continue;

            var fields = SplitFields(line, delimiter);

            if (!sawData)
            {
                sawData = true;
                if (LooksLikeHeader(fields))
                {
                    headerMap = MapHeader(fields, out var unknown);
                    if (unknown.Count > 0)
                        errors.Add(new(lineNo, raw, $"unrecognised column(s): {string.Join(", ", unknown)} — known: pubkey, nonce, miningSeed, anchorTickDigest, parentId, comment, epoch"));
                    continue;
                }
            }

            if (rows.Count >= MaxRows)
            {
                errors.Add(new(lineNo, raw, $"row limit reached ({MaxRows}) — split the batch; nothing beyond this line was parsed"));
                break;
            }

            var row = ParseRow(lineNo, raw, fields, headerMap, defaultEpoch, out var error);
            if (row is not null)
                rows.Add(row);
            else
                errors.Add(new(lineNo, raw, error!));
        }

        return new ManualSubmitCsvResult(rows, errors);
    }

    private static ManualSubmitCsvRow? ParseRow(
        int lineNo, string raw, string[] fields, string[]? headerMap, int defaultEpoch, out string? error)
    {
        string Get(string canonical)
        {
            if (headerMap is null)
            {
                var idx = Array.IndexOf(PositionalOrder, canonical);
                return idx >= 0 && idx < fields.Length ? fields[idx] : string.Empty;
            }
            for (var c = 0; c < headerMap.Length && c < fields.Length; c++)
                if (headerMap[c] == canonical)
                    return fields[c];
            return string.Empty;
        }

        error = null;
        var problems = new List<string>();

        var pubkey = Normalise(Get("pubkey"));
        var nonce = Normalise(Get("nonce"));
        var seed = Normalise(Get("miningseed"));
        var digest = Normalise(Get("anchortickdigest"));

        if (!IsHex32(pubkey)) problems.Add(Describe("pubkey", pubkey));
        if (!IsHex32(nonce)) problems.Add(Describe("nonce", nonce));
        if (!IsHex32(seed)) problems.Add(Describe("miningSeed", seed));
        if (!IsHex32(digest)) problems.Add(Describe("anchorTickDigest", digest));

        // An empty or absent parentId column means 0.
        ulong parentId = 0;
        var parentRaw = Get("parentid").Trim();
        if (parentRaw.Length > 0 && !ulong.TryParse(parentRaw, out parentId))
            problems.Add($"parentId '{Trunc(parentRaw)}' is not a valid ulong");

        var epoch = defaultEpoch;
        var epochRaw = Get("epoch").Trim();
        if (epochRaw.Length > 0)
        {
            if (!int.TryParse(epochRaw, out var e) || e < 0)
                problems.Add($"epoch '{Trunc(epochRaw)}' is not a valid epoch");
            else
                epoch = e;
        }

        if (problems.Count > 0)
        {
            error = string.Join("; ", problems);
            return null;
        }

        var comment = Get("comment").Trim();
        return new ManualSubmitCsvRow(
            LineNumber: lineNo,
            Epoch: epoch,
            PubkeyHex: pubkey,
            NonceHex: nonce,
            MiningSeedHex: seed,
            AnchorTickDigestHex: digest,
            ParentId: parentId,
            Comment: comment.Length == 0 ? null : comment);
    }

    private static string Describe(string field, string value)
        => value.Length == 0
            ? $"{field} is missing"
            : $"{field} must be {HexLen} hex chars (got {value.Length}{(IsHexChars(value) ? "" : ", and it contains non-hex characters")})";

    private static string Trunc(string s) => s.Length <= 24 ? s : s[..24] + "…";

    /// <summary>
    /// Trims, drops a leading 0x, drops any spaces and upper-cases — but validate before using: a short or
    /// non-hex value is reported, never passed through.
    /// </summary>
    private static string Normalise(string value)
    {
        var v = value.Trim();
        if (v.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            v = v[2..];
        if (v.Contains(' '))
            v = v.Replace(" ", string.Empty);
        return v.ToUpperInvariant();
    }

    private static bool IsHex32(string v) => v.Length == HexLen && IsHexChars(v);

    private static bool IsHexChars(string v)
    {
        foreach (var c in v)
            if (!Uri.IsHexDigit(c))
                return false;
        return v.Length > 0;
    }

    /// <summary>`;` wins when it appears more often than `,` on the first five non-comment lines.</summary>
    private static char DetectDelimiter(string[] lines)
    {
        var comma = 0;
        var semi = 0;
        var seen = 0;
        foreach (var raw in lines)
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith('#'))
                continue;
            comma += line.Count(c => c == ',');
            semi += line.Count(c => c == ';');
            if (++seen >= 5)
                break;
        }
        return semi > comma ? ';' : ',';
    }

    private static bool LooksLikeHeader(string[] fields)
        => MapHeader(fields, out _).Contains("pubkey");

    /// <summary>
    /// Maps each header column to its canonical field name; unknown columns map to <c>""</c> (ignored)
    /// and are returned in <paramref name="unknown"/>. Empty header labels also map to <c>""</c>.
    /// </summary>
    private static string[] MapHeader(string[] fields, out List<string> unknown)
    {
        unknown = [];
        var map = new string[fields.Length];
        for (var i = 0; i < fields.Length; i++)
        {
            var name = fields[i].Trim().Trim('"').Replace("_", "").Replace(" ", "");
            if (name.Length == 0)
                map[i] = string.Empty;
            else if (HeaderAliases.TryGetValue(name, out var canonical))
                map[i] = canonical;
            else
            {
                map[i] = string.Empty;
                unknown.Add(fields[i].Trim());
            }
        }
        return map;
    }

    /// <summary>
    /// Splits one CSV line on an *unquoted* delimiter. A <c>"</c> opens a quoted run up to its closing
    /// quote; inside, <c>""</c> is a literal <c>"</c> and all other characters are literal.
    /// </summary>
    private static string[] SplitFields(string line, char delimiter)
    {
        var fields = new List<string>();
        var sb = new StringBuilder();
        var inQuotes = false;
        for (var i = 0; i < line.Length; i++)
        {
            var ch = line[i];
            if (inQuotes)
            {
                if (ch == '"')
                {
                    if (i + 1 < line.Length && line[i + 1] == '"')
                    {
                        sb.Append('"');
                        i++;
                    }
                    else
                        inQuotes = false;
                }
                else
                    sb.Append(ch);
                continue;
            }

            if (ch == '"')
            {
                inQuotes = true;
                continue;
            }

            if (ch == delimiter)
            {
                fields.Add(sb.ToString());
                sb.Clear();
                continue;
            }

            sb.Append(ch);
        }
        fields.Add(sb.ToString());
        return [.. fields];
    }
}
