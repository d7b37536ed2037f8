/*
 * Holds a bool parsed from text; null, empty or unparsable text leaves it false.
 */
namespace li.zalronex.common;

public class BoolFlag
{
	public bool Flagged { get; set; }

	public BoolFlag(string value = null)
	{
		if (!string.IsNullOrEmpty(value) && bool.TryParse(value, out var b))
		{
			Flagged = b;
		}
	}
}
