/*
 * A mutable Guid holder, set on construction and changeable afterwards.
 */
using System;

namespace li.zalronex.common;

public class CachedGuidValue
{
	public Guid Value { get; set; }

	public CachedGuidValue(Guid value)
	{
		Value = value;
	}
}
