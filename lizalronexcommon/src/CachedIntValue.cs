/*
 * A mutable int holder, set on construction and changeable afterwards.
 */
namespace li.zalronex.common;

public class CachedIntValue
{
	public int Value { get; set; }

	public CachedIntValue(int value)
	{
		Value = value;
	}
}
