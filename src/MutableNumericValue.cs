using System;
using System.Globalization;

/// <summary>
/// The mutable form of NumericValue. Dates and spans are stored as ticks (dates in UTC), booleans
/// as 1 or 0; a Guid or null has no number form, and it has no items or members (those throw,
/// IMutableJsonValueDefaults).
/// </summary>
internal sealed class MutableNumericValue : NumericValue, IMutableJsonValueDefaults
{
	public MutableNumericValue(double value) : base(value)
	{
	}

	public override bool IsMutable
	{
		get { return true; }
	}

	void IMutableJsonValue.SetValue(string value)
	{
		SetValue(Double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(int value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(uint value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(long value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(ulong value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(float value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(double value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(DateTime value)
	{
		SetValue(value.ToUniversalTime().Ticks);
	}

	void IMutableJsonValue.SetValue(TimeSpan value)
	{
		SetValue(value.Ticks);
	}

	void IMutableJsonValue.SetValue(bool value)
	{
		SetValue(value ? 1.0 : 0.0);
	}

	void IMutableJsonValue.SetValue(IJsonValue value)
	{
		SetValue(value.DoubleValue);
	}
}
