/*
 * Wraps a double as a scalar JSON value and converts it on each read.
 */
using System;
using System.Globalization;

sealed class FloatValue : ScalarValue
{
	private readonly double mValue;

	public FloatValue(string key, double value) : base(key, JsonType.FloatingNumber)
	{
		mValue      = value;
	}

	protected override int ReadInt32()
	{
		// The cast truncates toward zero, so 2.9 reads as 2 and -2.9 reads as -2.
		return (int)mValue;
	}
	
	protected override string ReadString()
	{
		return mValue.ToString(CultureInfo.InvariantCulture);
	}
	
	protected override double ReadDouble()
	{
		return mValue;
	}

	protected override DateTime ReadDateTime()
	{
		// The number counts ticks, so 1.5e7 is 1.5 seconds after the start of year 1. Negative
		// values throw.
		return new DateTime((long) mValue, DateTimeKind.Utc);
	}
	
	protected override bool ReadBoolean()
	{
		return mValue != 0;
	}
}
