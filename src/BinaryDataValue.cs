using System;

/// <summary>
/// A property-list data value: bytes, read as BinaryValue or as base64 text. It has no number,
/// date or boolean form.
/// </summary>
sealed class BinaryDataValue : ScalarValue, IJsonNode
{
	private readonly byte[] mValue;

	public BinaryDataValue(string key, byte[] value) : base(key, JsonType.Binary)
	{
		mValue = value;
	}

	byte[] IJsonNode.BinaryValue
	{
		get
		{
			return mValue;
		}
	}

	protected override int ReadInt32()
	{
		throw new InvalidOperationException();
	}

	protected override string ReadString()
	{
		return mValue == null ? null : Convert.ToBase64String(mValue);
	}

	protected override double ReadDouble()
	{
		throw new InvalidOperationException();
	}

	protected override DateTime ReadDateTime()
	{
		throw new InvalidOperationException();
	}

	protected override bool ReadBoolean()
	{
		throw new InvalidOperationException();
	}
}
