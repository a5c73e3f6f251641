using System;

/// <summary>
/// Base of the number-like JSON values (BooleanNode, NumericValue). A subclass supplies the value
/// through either of two equivalent sets of overrides: CreateMutable/CreateImmutable/GetString/
/// GetInt32/.../toSupported, or CreateWriter/Clone/ToText/ToInt32/.../ToObject. Each member of one
/// set defaults to its twin in the other set, so a subclass must override one complete set.
/// </summary>
internal abstract class NumericValueBase : JsonValueBase
{
	protected NumericValueBase()
	{
	}

	protected virtual IMutableJsonValue CreateMutable()
	{
		return CreateWriter();
	}

	protected virtual IMutableJsonValue CreateWriter()
	{
		return CreateMutable();
	}

	protected virtual IJsonValue CreateImmutable()
	{
		return Clone();
	}

	protected virtual IJsonValue Clone()
	{
		return CreateImmutable();
	}

	protected virtual string GetString()
	{
		return ToText();
	}

	protected virtual string ToText()
	{
		return GetString();
	}

	protected virtual int GetInt32()
	{
		return ToInt32();
	}

	protected virtual int ToInt32()
	{
		return GetInt32();
	}

	protected virtual uint GetUInt32()
	{
		return ToUInt32();
	}

	protected virtual uint ToUInt32()
	{
		return GetUInt32();
	}

	protected virtual long GetInt64()
	{
		return ToInt64();
	}

	protected virtual long ToInt64()
	{
		return GetInt64();
	}

	protected virtual ulong GetUInt64()
	{
		return ToUInt64();
	}

	protected virtual ulong ToUInt64()
	{
		return GetUInt64();
	}

	protected virtual float GetSingle()
	{
		return ToSingle();
	}

	protected virtual float ToSingle()
	{
		return GetSingle();
	}

	protected virtual double GetDouble()
	{
		return ToDouble();
	}

	protected virtual double ToDouble()
	{
		return GetDouble();
	}

	protected virtual bool GetBoolean()
	{
		return ToBoolean();
	}

	protected virtual bool ToBoolean()
	{
		return GetBoolean();
	}

	protected virtual object toSupported()
	{
		return ToObject();
	}

	protected virtual object ToObject()
	{
		return toSupported();
	}

	public override string StringValue
	{
		get { return GetString(); }
	}

	public override int Int32Value
	{
		get { return GetInt32(); }
	}

	public override uint UInt32Value
	{
		get { return GetUInt32(); }
	}

	public override long Int64Value
	{
		get { return GetInt64(); }
	}

	public override ulong UInt64Value
	{
		get { return GetUInt64(); }
	}

	public override float SingleValue
	{
		get { return GetSingle(); }
	}

	public override double DoubleValue
	{
		get { return GetDouble(); }
	}

	public override bool BooleanValue
	{
		get { return GetBoolean(); }
	}

	public override object ObjectValue
	{
		get { return toSupported(); }
	}

	/// <summary>
	/// A number read as a date is UTC ticks and as a span is ticks, as for the integer values.
	/// </summary>
	public override DateTime DateTimeValue
	{
		get { return new DateTime(GetInt64(), DateTimeKind.Utc); }
	}

	public override TimeSpan TimeSpanValue
	{
		get { return new TimeSpan(GetInt64()); }
	}

	public override Guid GuidValue
	{
		get { throw new InvalidOperationException(); }
	}

	public override IMutableJsonValue CreateMutableClone()
	{
		return CreateMutable();
	}

	public override IJsonValue CreateImmutableClone()
	{
		return CreateImmutable();
	}
}
