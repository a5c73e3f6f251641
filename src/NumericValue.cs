/*
 * Holds a JSON number as a double; copies are made as MutableNumericValue or NumericValue. Integer
 * conversions are plain C# casts and text uses the invariant culture.
 */
using System;
using System.Globalization;

internal class NumericValue : NumericValueBase, IWritable
{
	private double _value;
	public NumericValue(double value)
	{
		this._value = value;
	}
	protected double GetValue()
	{
		return this._value;
	}
	protected void SetValue(double value)
	{
		this._value = value;
	}
	protected override IMutableJsonValue CreateMutable()
	{
		return new MutableNumericValue(this._value);
	}
	protected override IJsonValue CreateImmutable()
	{
		return new NumericValue(this._value);
	}
	protected override string GetString()
	{
		return this._value.ToString(CultureInfo.InvariantCulture);
	}
	protected override int GetInt32()
	{
		// The cast truncates toward zero, e.g. 3.7 gives 3.
		return (int)this._value;
	}
	protected override uint GetUInt32()
	{
		return (uint)this._value;
	}
	protected override long GetInt64()
	{
		return (long)this._value;
	}
	protected override ulong GetUInt64()
	{
		return (ulong)this._value;
	}
	protected override float GetSingle()
	{
		return (float)this._value;
	}
	protected override double GetDouble()
	{
		return this._value;
	}
	protected override bool GetBoolean()
	{
		// Magnitudes up to 0.1 read as false, e.g. 0.05 gives false and -0.2 gives true.
		return Math.Abs(this._value) > 0.1;
	}
	protected override object GetObject()
	{
		return this._value;
	}
	void IWritable.WriteTo(IJsonWriter writer)
	{
		writer.WriteValue(this._value);
	}
}
