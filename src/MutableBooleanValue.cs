using System;

/// <summary>
/// The mutable form of BooleanNode. Numbers set it to true when non-zero and text is read as a
/// boolean; dates, spans, Guids and null have no boolean form, and it has no items or members
/// (those throw, IMutableJsonValueDefaults).
/// </summary>
internal sealed class MutableBooleanValue : BooleanNode, IMutableJsonValueDefaults
{
	public MutableBooleanValue(bool value) : base(value)
	{
	}

	public override bool IsMutable
	{
		get { return true; }
	}

	void IMutableJsonValue.SetValue(string value)
	{
		SetValue(ValueConverter.ToBoolean(value));
	}

	void IMutableJsonValue.SetValue(int value)
	{
		SetValue(value != 0);
	}

	void IMutableJsonValue.SetValue(uint value)
	{
		SetValue(value != 0);
	}

	void IMutableJsonValue.SetValue(long value)
	{
		SetValue(value != 0);
	}

	void IMutableJsonValue.SetValue(ulong value)
	{
		SetValue(value != 0);
	}

	void IMutableJsonValue.SetValue(float value)
	{
		SetValue(value != 0);
	}

	void IMutableJsonValue.SetValue(double value)
	{
		SetValue(value != 0);
	}

	void IMutableJsonValue.SetValue(bool value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(IJsonValue value)
	{
		SetValue(value.BooleanValue);
	}
}
