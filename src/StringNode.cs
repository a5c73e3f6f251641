/*
 * Holds one text value that is read back as other types by parsing it, and written out as a JSON
 * string or, when the text is null, as JSON null. Every SetValue overload and SetNull goes through
 * Set, so only an instance built with mutable true can ever change its text. CreateMutableClone
 * always makes a new mutable copy, while CreateImmutableClone returns this same instance when it
 * is already immutable.
 */
using System;
using System.Globalization;

/// <summary>
/// A JSON string. Number, boolean, date and span reads parse the text (invariant culture; dates in
/// the DocumentWriter form). A mutable instance takes any scalar as its text form.
/// </summary>
internal sealed class StringNode : JsonValueBase, IWritable, IMutableJsonValueDefaults
{
	private string mText;
	private readonly bool mMutable;

	public StringNode(string text, bool mutable)
	{
		mText = text;
		mMutable = mutable;
	}

	/// <summary>
	/// Guard for every setter: on an immutable instance it throws InvalidOperationException before
	/// the text changes.
	/// </summary>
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

	/// <summary>
	/// Null text is the JSON null, so after SetNull IsNull is true, Length is 0 and WriteTo writes
	/// a null value.
	/// </summary>
	public override bool IsNull
	{
		get { return mText == null; }
	}

	public override string StringValue
	{
		get { return mText; }
	}

	/// <summary>
	/// Parsing can throw: "42" gives 42, while "4.2" throws FormatException and text beyond the
	/// long range throws OverflowException.
	/// </summary>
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
		// Unlike the numeric reads, this never throws, because text that does not parse reads as
		// false.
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
		// A mutable instance can still change, so it is copied; an immutable one can be shared as
		// it is.
		return mMutable ? new StringNode(mText, false) : this;
	}

	public void WriteTo(IJsonWriter writer)
	{
		if (mText == null)
		{
			writer.WriteValue();
		}
		else
		{
			writer.WriteValue(mText);
		}
	}

	#region IMutableJsonValue Members

	/// <summary>
	/// A string has no items or members, so every index and name operation throws
	/// (IMutableJsonValueDefaults).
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
		// The "R" format gives text that DoubleValue parses back to the same double.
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
		// Only the other value's text form is kept, so when its StringValue is null this node
		// becomes JSON null.
		Set(value.StringValue);
	}

	void IMutableJsonValue.SetNull()
	{
		Set(null);
	}

	#endregion
}
