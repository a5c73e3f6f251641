/*
 * Wraps an int as a scalar JSON value. Every reading converts it without loss except the date
 * reading, which treats the number as ticks.
 */
using System;
using System.Globalization;

sealed class IntegerValue : ScalarValue
{
    private readonly int mValue;

    public IntegerValue(string key, int value) : base(key, JsonType.IntegerNumber)
    {
        mValue      = value;
    }

    protected override int ReadInt32()
    {
        return mValue;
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
        // An int holds at most about 214 seconds of ticks past the start of year 1; 10,000,000 is
        // one second. Negative values throw ArgumentOutOfRangeException.
        return new DateTime(mValue, DateTimeKind.Utc);
    }

    protected override bool ReadBoolean()
    {
        return mValue != 0;
    }
}
