using System;
using System.Globalization;

/// <summary>
/// An integer JSON value held as a long. Dates (UTC ticks), time spans (ticks) and booleans (1/0)
/// are held the same way together with the text they are written as; the text "Nil" marks null.
/// This class itself is immutable; MutableIntegerValue is its mutable form.
/// </summary>
internal class ValueBase : JsonValueBase, IWritable
{
	/// <summary>
	/// Original text that marks a null value.
	/// </summary>
	internal const string NilText = "Nil";

	private long mValue;
	private string mOriginalString;
	private bool mUnsigned;

	public ValueBase(long value)
	{
		mValue = value;
	}

	/// <summary>
	/// Values above long.MaxValue are kept bit for bit and read back through UInt64Value.
	/// </summary>
	public ValueBase(ulong value)
	{
		mValue = (long)value;
		mUnsigned = true;
	}

	public ValueBase(long value, string originalString)
	{
		mValue = value;
		mOriginalString = originalString;
	}

	public ValueBase(DateTime value) : this(value.ToUniversalTime().Ticks, DocumentWriter.Serialize(value))
	{
	}

	public ValueBase(TimeSpan value) : this(value.Ticks, DocumentWriter.Serialize(value))
	{
	}

	internal long GetLong()
	{
		return mValue;
	}

	internal void SetLong(long value)
	{
		mValue = value;
		mUnsigned = false;
	}

	internal string GetOriginalString()
	{
		return mOriginalString;
	}

	internal void SetOriginalString(string value)
	{
		mOriginalString = value;
	}

	public override bool IsNull
	{
		get { return mOriginalString == NilText; }
	}

	public override string StringValue
	{
		get
		{
			if (IsNull)
			{
				return null;
			}
			if (mOriginalString != null)
			{
				return mOriginalString;
			}
			return mUnsigned ? ((ulong)mValue).ToString(CultureInfo.InvariantCulture) : mValue.ToString(CultureInfo.InvariantCulture);
		}
	}

	public override long Int64Value
	{
		get { return mValue; }
	}

	public override double DoubleValue
	{
		get { return mUnsigned ? (double)(ulong)mValue : (double)mValue; }
	}

	public override bool BooleanValue
	{
		get { return mValue != 0; }
	}

	/// <summary>
	/// The long is taken as UTC ticks, as the DateTime constructor stores it.
	/// </summary>
	public override DateTime DateTimeValue
	{
		get { return new DateTime(mValue, DateTimeKind.Utc); }
	}

	public override TimeSpan TimeSpanValue
	{
		get { return new TimeSpan(mValue); }
	}

	/// <summary>
	/// A Guid has no integer form.
	/// </summary>
	public override Guid GuidValue
	{
		get { throw new InvalidOperationException(); }
	}

	public override object ObjectValue
	{
		get
		{
			if (IsNull)
			{
				return null;
			}
			if (mUnsigned)
			{
				return (ulong)mValue;
			}
			return mValue;
		}
	}

	public override IMutableJsonValue CreateMutableClone()
	{
		if (mUnsigned)
		{
			return new MutableIntegerValue((ulong)mValue);
		}
		return new MutableIntegerValue(mValue, mOriginalString);
	}

	public override IJsonValue CreateImmutableClone()
	{
		if (mUnsigned)
		{
			return new ValueBase((ulong)mValue);
		}
		return new ValueBase(mValue, mOriginalString);
	}

	/// <summary>
	/// Null for the Nil marker, true/false for boolean text, the number when there is no text or
	/// the text is a number, and otherwise the text as a string (dates and time spans).
	/// </summary>
	public void WriteTo(IJsonWriter writer)
	{
		IPrimitiveWriter output = writer;
		double number;
		if (IsNull)
		{
			output.WriteValue();
		}
		else if (mOriginalString == DocumentWriter.SerializeBoolean(true) || mOriginalString == DocumentWriter.SerializeBoolean(false))
		{
			output.WriteValue(mValue != 0);
		}
		else if (mOriginalString == null || Double.TryParse(mOriginalString, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			if (mUnsigned)
			{
				output.WriteValue((object)(ulong)mValue);
			}
			else
			{
				output.WriteValue(mValue);
			}
		}
		else
		{
			output.WriteValue(mOriginalString);
		}
	}
}
