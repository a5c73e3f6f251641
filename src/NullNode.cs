using System;

/// <summary>
/// JSON null. Reads give null, zero, false or the type's empty value; it is also what a name
/// lookup gives for an absent member.
/// </summary>
internal sealed class NullNode : JsonValueBase, IWritable
{
	public static readonly NullNode Instance = new NullNode();

	private NullNode()
	{
	}

	public override bool IsNull
	{
		get { return true; }
	}

	public override string StringValue
	{
		get { return null; }
	}

	public override long Int64Value
	{
		get { return 0L; }
	}

	public override double DoubleValue
	{
		get { return 0.0; }
	}

	public override bool BooleanValue
	{
		get { return false; }
	}

	public override DateTime DateTimeValue
	{
		get { return DateTime.MinValue; }
	}

	public override TimeSpan TimeSpanValue
	{
		get { return TimeSpan.Zero; }
	}

	public override Guid GuidValue
	{
		get { return Guid.Empty; }
	}

	public override object ObjectValue
	{
		get { return null; }
	}

	/// <summary>
	/// The mutable form of null is an integer value holding the Nil marker, which any setter can
	/// turn into a value.
	/// </summary>
	public override IMutableJsonValue CreateMutableClone()
	{
		return new MutableIntegerValue(0L, ValueBase.NilText);
	}

	public override IJsonValue CreateImmutableClone()
	{
		return this;
	}

	public void WriteTo(IJsonWriter writer)
	{
		writer.WriteValue();
	}
}
