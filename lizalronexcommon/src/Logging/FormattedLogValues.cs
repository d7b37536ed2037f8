using System.Collections;
using System.Text.RegularExpressions;

namespace li.zalronex.common.Logging.microsoft;

/// <summary>
/// The named values of a message template: each placeholder ("{Name}", "{@Name}",
/// "{Name:format}") paired with its argument by position, followed by "{OriginalFormat}".
/// </summary>
public sealed class FormattedLogValues : IReadOnlyList<KeyValuePair<string, object>>
{
    private static readonly Regex Placeholder = new(@"(?<!\{)\{[@$]?([^{}:,]+)[^{}]*\}(?!\})", RegexOptions.Compiled);
    private readonly List<KeyValuePair<string, object>> _values = new();

    public FormattedLogValues(string format, params object[] values)
    {
        var names = Placeholder.Matches(format ?? string.Empty).Select(m => m.Groups[1].Value.Trim()).ToList();
        for (var i = 0; i < names.Count && values != null && i < values.Length; i++)
        {
            _values.Add(new KeyValuePair<string, object>(names[i], values[i]));
        }
        _values.Add(new KeyValuePair<string, object>("{OriginalFormat}", format));
    }

    public int Count => _values.Count;

    public KeyValuePair<string, object> this[int index] => _values[index];

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
