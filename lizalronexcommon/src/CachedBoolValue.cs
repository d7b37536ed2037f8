/*
 * A mutable bool holder, set on construction and changeable afterwards.
 */
namespace li.zalronex.common;

public class CachedBoolValue
{
	public bool Value { get; set; }

	public CachedBoolValue(bool value)
	{
		Value = value;
	}
}
