using System;

/// <summary>
/// Base of the number-like JSON values (BooleanNode, NumericValue): a subclass supplies the value
/// through CreateMutable/CreateImmutable/GetString/GetInt32/.../GetObject.
/// </summary>
internal abstract class NumericValueBase : JsonValueBase
{
	protected NumericValueBase()
	{
	}

	protected abstract IMutableJsonValue CreateMutable();
	protected abstract IJsonValue CreateImmutable();
	protected abstract string GetString();
	protected abstract int GetInt32();
	protected abstract uint GetUInt32();
	protected abstract long GetInt64();
	protected abstract ulong GetUInt64();
	protected abstract float GetSingle();
	protected abstract double GetDouble();
	protected abstract bool GetBoolean();
	protected abstract object GetObject();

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
		get { return GetObject(); }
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
