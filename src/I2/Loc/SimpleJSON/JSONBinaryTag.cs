/*
 * Defines seven numbered tags, 1 through 7, that mark array, class and value kinds.
 */
using UnityEngine;
using System;

namespace I2.Loc.SimpleJSON
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}
}
