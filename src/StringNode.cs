using System;
using System.Globalization;

/// <summary>
/// A JSON string. Number, boolean, date and span reads parse the text (invariant culture; dates in
/// the DocumentWriter form). A mutable instance takes any scalar as its text form.
/// </summary>
internal sealed class StringNode : JsonValueBase, IWritable, IMutableJsonValue
{
	private string mText;
	private readonly bool mMutable;

	public StringNode(string text, bool mutable)
	{
		mText = text;
		mMutable = mutable;
	}

	private void Set(string text)
	{
		if (!mMutable)
		{
			throw new InvalidOperationException();
		}
		mText = text;
	}

	public override bool IsMutable
	{
		get { return mMutable; }
	}

	public override bool IsNull
	{
		get { return mText == null; }
	}

	public override string StringValue
	{
		get { return mText; }
	}

	public override long Int64Value
	{
		get { return Int64.Parse(mText, NumberStyles.Integer, CultureInfo.InvariantCulture); }
	}

	public override ulong UInt64Value
	{
		get { return UInt64.Parse(mText, NumberStyles.Integer, CultureInfo.InvariantCulture); }
	}

	public override double DoubleValue
	{
		get { return Double.Parse(mText, NumberStyles.Float, CultureInfo.InvariantCulture); }
	}

	public override bool BooleanValue
	{
		get { return ValueConverter.ToBoolean(mText); }
	}

	/// <summary>
	/// The number of characters.
	/// </summary>
	public override int Length
	{
		get { return mText == null ? 0 : mText.Length; }
	}

	public override object ObjectValue
	{
		get { return mText; }
	}

	public override IMutableJsonValue CreateMutableClone()
	{
		return new StringNode(mText, true);
	}

	public override IJsonValue CreateImmutableClone()
	{
		return mMutable ? new StringNode(mText, false) : this;
	}

	public void WriteTo(IJsonWriter writer)
	{
		if (mText == null)
		{
			((IPrimitiveWriter)writer).WriteValue();
		}
		else
		{
			((IPrimitiveWriter)writer).WriteValue(mText);
		}
	}

	#region IMutableJsonValue Members

	/// <summary>
	/// A string has no items or members, so every index and name operation throws.
	/// </summary>
	void IMutableJsonValue.SetValue(string value)
	{
		Set(value);
	}

	void IMutableJsonValue.SetValue(int value)
	{
		Set(value.ToString(CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(uint value)
	{
		Set(value.ToString(CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(long value)
	{
		Set(value.ToString(CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(ulong value)
	{
		Set(value.ToString(CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(float value)
	{
		Set(value.ToString("R", CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(double value)
	{
		Set(value.ToString("R", CultureInfo.InvariantCulture));
	}

	void IMutableJsonValue.SetValue(DateTime value)
	{
		Set(DocumentWriter.Serialize(value));
	}

	void IMutableJsonValue.SetValue(TimeSpan value)
	{
		Set(DocumentWriter.Serialize(value));
	}

	void IMutableJsonValue.SetValue(bool value)
	{
		Set(DocumentWriter.SerializeBoolean(value));
	}

	void IMutableJsonValue.SetValue(Guid value)
	{
		Set(value.ToString());
	}

	void IMutableJsonValue.SetValue(IJsonValue value)
	{
		Set(value.StringValue);
	}

	void IMutableJsonValue.SetNull()
	{
		Set(null);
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

	#endregion
}
