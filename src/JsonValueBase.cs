using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shared IJsonValue behaviour for the scalar and dictionary values (ValueList has its own).
/// Scalars have no members or items: a name lookup finds nothing (so it gives the default, or
/// JSON null without one), Count and Length are 0, ArrayItems is empty and an index throws.
/// Absent members read as JSON null rather than throwing, so a missing key in a server answer reads
/// as null/0/false.
/// </summary>
internal abstract class JsonValueBase : IJsonValue
{
	public abstract string StringValue { get; }
	public abstract long Int64Value { get; }
	public abstract double DoubleValue { get; }
	public abstract bool BooleanValue { get; }
	public abstract object ObjectValue { get; }
	public abstract IMutableJsonValue CreateMutableClone();
	public abstract IJsonValue CreateImmutableClone();

	public virtual int Int32Value
	{
		get { return (int)Int64Value; }
	}

	public virtual uint UInt32Value
	{
		get { return (uint)Int64Value; }
	}

	public virtual ulong UInt64Value
	{
		get { return (ulong)Int64Value; }
	}

	public virtual float SingleValue
	{
		get { return (float)DoubleValue; }
	}

	/// <summary>
	/// Text in the form DocumentWriter.Serialize(DateTime) writes (ISO 8601, UTC).
	/// </summary>
	public virtual DateTime DateTimeValue
	{
		get { return DocumentWriter.ParseDateTime(StringValue); }
	}

	public virtual TimeSpan TimeSpanValue
	{
		get { return DocumentWriter.ParseTimeSpan(StringValue); }
	}

	public virtual Guid GuidValue
	{
		get { return new Guid(StringValue); }
	}

	public virtual bool IsNull
	{
		get { return false; }
	}

	public virtual bool IsTrue
	{
		get { return BooleanValue; }
	}

	public virtual bool IsFalse
	{
		get { return !BooleanValue; }
	}

	public virtual bool IsEnumerable
	{
		get { return false; }
	}

	public virtual bool IsObject()
	{
		return false;
	}

	public virtual bool IsArray()
	{
		return false;
	}

	public object ToValue(Type type)
	{
		return ValueConverter.ToValue(this, type);
	}

	public virtual int Length
	{
		get { return 0; }
	}

	public virtual int Count
	{
		get { return 0; }
	}

	public virtual IJsonValue this[int index]
	{
		get { throw new InvalidOperationException(); }
	}

	public virtual IEnumerable<IJsonValue> ArrayItems
	{
		get { return new IJsonValue[0]; }
	}

	public virtual ICollection<string> Names
	{
		get { return new string[0]; }
	}

	public virtual IEnumerable<KeyValuePair<string, IJsonValue>> ObjectItems
	{
		get { return new KeyValuePair<string, IJsonValue>[0]; }
	}

	/// <summary>
	/// The member of that name, or false when there is none (always false on a scalar).
	/// </summary>
	protected virtual bool TryGetMember(string name, out IJsonValue value)
	{
		value = null;
		return false;
	}

	public bool Contains(string name)
	{
		IJsonValue value;
		return TryGetMember(name, out value);
	}

	public IJsonValue this[string name]
	{
		get { return Lookup(name, NullNode.Instance); }
	}

	private IJsonValue Lookup(string name, IJsonValue defaultValue)
	{
		IJsonValue value;
		if (TryGetMember(name, out value))
		{
			return value;
		}
		return defaultValue;
	}

	IJsonValue IJsonLookup.this[string name, IJsonValue defaultValue]
	{
		get { return Lookup(name, defaultValue); }
	}

	public IJsonValue this[string name, string defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	/// <summary>
	/// With emptyIsAbsent set, a member that is null or empty text also gives the default.
	/// </summary>
	public IJsonValue this[string name, string defaultValue, bool emptyIsAbsent]
	{
		get
		{
			IJsonValue value = this[name, defaultValue];
			if (emptyIsAbsent && (value.IsNull || (!value.IsEnumerable && !value.IsObject() && String.IsNullOrEmpty(value.StringValue))))
			{
				return Wrap(defaultValue);
			}
			return value;
		}
	}

	public IJsonValue this[string name, int defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, uint defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, long defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, ulong defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, float defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, double defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, DateTime defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, TimeSpan defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, Guid defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public IJsonValue this[string name, bool defaultValue]
	{
		get { return Contains(name) ? this[name] : Wrap(defaultValue); }
	}

	public virtual bool IsMutable
	{
		get { return false; }
	}

	/// <summary>
	/// A cast, as in ValueList: it throws when the value has no mutable form.
	/// </summary>
	public IMutableJsonValue AsMutable
	{
		get { return (IMutableJsonValue)this; }
	}

	/// <summary>
	/// The JSON text of this value; the style works as in ValueList.ToJsonString.
	/// </summary>
	public string ToJsonString(string style)
	{
		bool indent = ValueConverter.ToBoolean(style);
		using (DocumentWriter writer = new DocumentWriter(indent))
		{
			writer.SetAsciiOnly(style == StringTable.Get(-1558475193));
			writer.WriteValue(this);
			return writer.ToString();
		}
	}

	public override string ToString()
	{
		return ToJsonString(null);
	}

	#region Wrapping plain values

	internal static IJsonValue Wrap(string value)
	{
		if (value == null)
		{
			return NullNode.Instance;
		}
		return new StringNode(value, false);
	}

	internal static IJsonValue Wrap(int value)
	{
		return new ValueBase(value);
	}

	internal static IJsonValue Wrap(uint value)
	{
		return new ValueBase((long)value);
	}

	internal static IJsonValue Wrap(long value)
	{
		return new ValueBase(value);
	}

	internal static IJsonValue Wrap(ulong value)
	{
		return new ValueBase(value);
	}

	internal static IJsonValue Wrap(float value)
	{
		return new NumericValue(value);
	}

	internal static IJsonValue Wrap(double value)
	{
		return new NumericValue(value);
	}

	internal static IJsonValue Wrap(DateTime value)
	{
		return new ValueBase(value);
	}

	internal static IJsonValue Wrap(TimeSpan value)
	{
		return new ValueBase(value);
	}

	internal static IJsonValue Wrap(bool value)
	{
		return new BooleanNode(value);
	}

	internal static IJsonValue Wrap(Guid value)
	{
		return new StringNode(value.ToString(), false);
	}

	internal static IJsonValue Wrap(IJsonValue value)
	{
		return value ?? NullNode.Instance;
	}

	#endregion
}
