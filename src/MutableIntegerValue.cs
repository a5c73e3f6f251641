/*
 * Holds a mutable JSON scalar as a long in ValueBase, with an original string recorded alongside
 * it by some setters. Every typed setter converts its input to a long; the DateTime, TimeSpan and
 * bool setters also store serialized text, and SetNull marks null through that text. Guid values
 * and all index- and name-based operations throw InvalidOperationException. CreateMutableClone
 * returns the same instance, so changes made through the clone change this value.
 */
using System;

internal sealed class MutableIntegerValue : ValueBase, IJsonValue, IMutableJsonValue
{
	public MutableIntegerValue(long value) : base(value)
	{
	}
	public MutableIntegerValue(ulong value) : base(value)
	{
	}
	public MutableIntegerValue(long value, string originalString) : base(value, originalString)
	{
	}
	public MutableIntegerValue(DateTime value) : base(value)
	{
	}
	public MutableIntegerValue(TimeSpan value) : base(value)
	{
	}
	/// <summary>
	/// Always true, which matches CreateMutableClone handing back this object instead of a copy.
	/// </summary>
	bool IJsonValue.IsMutable
	{
		get
		{
			return true;
		}
	}
	/// <summary>
	/// No copy is made: a caller that mutates the result mutates this value too.
	/// </summary>
	IMutableJsonValue IJsonValue.CreateMutableClone()
	{
		return this;
	}
	void IMutableJsonValue.SetValue(string value)
	{
		// long.Parse uses the current culture and accepts only integer text, so "1.5" throws
		// FormatException and text beyond the long range throws OverflowException.
		this.SetLong(long.Parse(value));
	}
	void IMutableJsonValue.SetValue(int value)
	{
		this.SetLong(value);
	}
	void IMutableJsonValue.SetValue(uint value)
	{
		this.SetLong(value);
	}
	void IMutableJsonValue.SetValue(long value)
	{
		this.SetLong(value);
	}
	void IMutableJsonValue.SetValue(ulong value)
	{
		// In an unchecked context values above long.MaxValue wrap to negative, e.g.
		// 18446744073709551615 becomes -1.
		this.SetLong((long)value);
	}
	void IMutableJsonValue.SetValue(float value)
	{
		// The cast truncates toward zero, so 2.9f stores 2 and -2.9f stores -2; the double
		// overload below does the same.
		this.SetLong((long)value);
	}
	void IMutableJsonValue.SetValue(double value)
	{
		this.SetLong((long)value);
	}
	void IMutableJsonValue.SetValue(DateTime value)
	{
		// Storing UTC ticks gives a local time and the UTC time of the same instant the same long;
		// the serialized text is kept as the original string.
		this.SetLong(value.ToUniversalTime().Ticks);
		this.SetOriginalString(DocumentWriter.Serialize(value));
	}
	void IMutableJsonValue.SetValue(TimeSpan value)
	{
		// Stored as ticks, e.g. one second is 10,000,000.
		this.SetLong(value.Ticks);
		this.SetOriginalString(DocumentWriter.Serialize(value));
	}
	void IMutableJsonValue.SetValue(bool value)
	{
		// true is stored as 1 and false as 0, with the serialized boolean text kept as the
		// original string.
		this.SetLong(value ? 1L : 0L);
		this.SetOriginalString(DocumentWriter.SerializeBoolean(value));
	}
	void IMutableJsonValue.SetValue(Guid value)
	{
		// A Guid has no long form, so this scalar cannot hold one.
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(IJsonValue value)
	{
		// A ValueBase source gives both its long and its original string; any other IJsonValue
		// gives only Int64Value, and the original string is cleared.
		ValueBase valueBase = value as ValueBase;
		if (valueBase != null)
		{
			this.SetLong(valueBase.GetLong());
			this.SetOriginalString(valueBase.GetOriginalString());
			return;
		}
		this.SetLong(value.Int64Value);
		this.SetOriginalString(null);
	}
	void IMutableJsonValue.SetNull()
	{
		// The numeric part reads as 0 after this; only the original string marks the value as
		// null.
		this.SetLong(0L);
		this.SetOriginalString(NilText);
	}
	/// <summary>
	/// A scalar has no elements or members, so every index and name operation below throws.
	/// </summary>
	void IMutableJsonValue.SetValueAt(int index, string value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, int value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, uint value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, long value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, ulong value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, float value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, double value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, DateTime value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, TimeSpan value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, bool value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, Guid value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValueAt(int index, IJsonValue value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetNullAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	IMutableJsonValue IMutableJsonValue.SetArrayAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	IMutableJsonValue IMutableJsonValue.SetDictionaryAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, string value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, int value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, uint value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, long value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, ulong value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, float value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, double value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, DateTime value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, TimeSpan value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, bool value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, Guid value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertValueAt(int index, IJsonValue value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.InsertNullAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	IMutableJsonValue IMutableJsonValue.InsertArrayAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	IMutableJsonValue IMutableJsonValue.InsertDictionaryAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.RemoveAt(int index)
	{
		throw new System.InvalidOperationException();
	}
	/// <summary>
	/// Even Clear throws rather than resetting the scalar to a default.
	/// </summary>
	void IMutableJsonValue.Clear()
	{
		throw new System.InvalidOperationException();
	}
	/// <summary>
	/// These overloads differ from the working single-argument SetValue setters above only by the
	/// leading name parameter, and every one of them throws.
	/// </summary>
	void IMutableJsonValue.SetValue(string name, string value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, int value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, uint value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, long value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, ulong value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, float value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, double value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, DateTime value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, TimeSpan value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, bool value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetValue(string name, Guid value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetJsonValue(string name, IJsonValue value)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.SetNull(string name)
	{
		throw new System.InvalidOperationException();
	}
	IMutableJsonValue IMutableJsonValue.SetArray(string name)
	{
		throw new System.InvalidOperationException();
	}
	IMutableJsonValue IMutableJsonValue.SetDictionary(string name)
	{
		throw new System.InvalidOperationException();
	}
	void IMutableJsonValue.Remove(string name)
	{
		throw new System.InvalidOperationException();
	}
}
