using System;

/// <summary>
/// The mutable form of BooleanNode. Numbers set it to true when non-zero and text is read as a
/// boolean; dates, spans, Guids and null have no boolean form, and it has no items or members.
/// </summary>
internal sealed class MutableBooleanValue : BooleanNode, IMutableJsonValue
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

	void IMutableJsonValue.SetValue(DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(bool value)
	{
		SetValue(value);
	}

	void IMutableJsonValue.SetValue(Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(IJsonValue value)
	{
		SetValue(value.BooleanValue);
	}

	void IMutableJsonValue.SetNull()
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetNullAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.SetArrayAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.SetDictionaryAt(int index)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertNullAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.InsertArrayAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.InsertDictionaryAt(int index)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.RemoveAt(int index)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.Clear()
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue2(string name, IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetNull(string name)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.SetArray(string name)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.SetDictionary(string name)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.Remove(string name)
	{
		throw new InvalidOperationException();
	}
}
