/*
 * Wraps a string as a scalar JSON value and parses it on each numeric, date or boolean read. A bad
 * or null string therefore throws from the getter, not at construction.
 */
using System;
using System.Globalization;

sealed class TextValue : ScalarValue
{
	private readonly string mValue;

	public TextValue(string key, string value) : base(key, JsonType.String)
	{
		mValue      = value;
	}

	protected override int ReadInt32()
	{
		return Int32.Parse(mValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	protected override string ReadString()
	{
	    return mValue;
	}

	protected override double ReadDouble()
	{
	    return Double.Parse(mValue, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	protected override DateTime ReadDateTime()
	{
		// Text without a time zone is taken as UTC, and the result is then returned as local time.
		return DateTime.Parse(mValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
	}
	
	protected override bool ReadBoolean()
	{
		// Accepts "true" or "false" in any letter case; any other text throws.
		return Boolean.Parse(mValue);
	}
}
