using System;

/// <summary>
/// A property-list boolean (the true/false elements). Numbers read 1 or 0, text "true" or "false".
/// </summary>
sealed class PropertyListBoolean : ScalarValue
{
	private readonly bool mValue;

	public PropertyListBoolean(string key, bool value) : base(key, JsonType.Boolean)
	{
		mValue = value;
	}

	protected override int ReadInt32()
	{
		return mValue ? 1 : 0;
	}

	protected override string ReadString()
	{
		return DocumentWriter.SerializeBoolean(mValue);
	}

	protected override double ReadDouble()
	{
		return mValue ? 1.0 : 0.0;
	}

	/// <summary>
	/// A boolean has no date form.
	/// </summary>
	protected override DateTime ReadDateTime()
	{
		throw new InvalidOperationException();
	}

	protected override bool ReadBoolean()
	{
		return mValue;
	}
}
