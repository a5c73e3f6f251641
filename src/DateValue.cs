/*
 * Wraps a DateTime as a scalar JSON value. The string and double readings convert it to UTC first,
 * while ReadDateTime returns it unconverted.
 */
using System;
using System.Globalization;

sealed class DateValue : ScalarValue
{
	private readonly DateTime mValue;

	public DateValue(string key, DateTime value) : base(key, JsonType.DateTime)
	{
		mValue      = value;
	}

	protected override int ReadInt32()
	{
		return (int)mValue.ToUniversalTime().Ticks;
	}

	protected override string ReadString()
	{
		// The "ff" part keeps hundredths of a second, so 12:30:05.127 UTC reads as "12:30:05.12".
		return mValue.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.ff", CultureInfo.InvariantCulture);
	}

	protected override double ReadDouble()
	{
		return mValue.ToUniversalTime().Ticks;
	}
	
	protected override DateTime ReadDateTime()
	{
		return mValue;
	}
	
	protected override bool ReadBoolean()
	{
		// Only the two DateTime extremes read as false; any other date reads as true.
		return !(mValue == DateTime.MinValue || mValue == DateTime.MaxValue);
	}
}
