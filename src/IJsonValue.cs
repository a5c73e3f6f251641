using System;
using System.Collections.Generic;

/// <summary>
/// Read-only JSON view with typed conversions, array access and named lookups.
/// </summary>
internal interface IJsonValue : IJsonLookup {
	string StringValue { get; }
	int Int32Value { get; }
	uint UInt32Value { get; }
	long Int64Value { get; }
	ulong UInt64Value { get; }
	float SingleValue { get; }
	double DoubleValue { get; }
	DateTime DateTimeValue { get; }
	TimeSpan TimeSpanValue { get; }
	bool BooleanValue { get; }
	Guid GuidValue { get; }
	bool IsNull { get; }
	bool IsTrue { get; }
	bool IsFalse { get; }
	bool IsEnumerable { get; }
	bool IsObject();
	bool IsArray();
	object ObjectValue { get; }
	object ToValue(Type type);
	int Length { get; }
	IJsonValue this[int index] { get; }
	IEnumerable<IJsonValue> ArrayItems { get; }
	int Count { get; }
	/// <summary>
	/// The member of that name; an absent member (or any name on a scalar) reads as JSON null.
	/// </summary>
	IJsonValue this[string name] { get; }
	bool Contains(string name);
	/// <summary>
	/// Named lookups take a default for absent members, one overload per supported type. The
	/// IJsonValue-default overload sits on IJsonLookup, so a plain null default picks the string
	/// overload here.
	/// </summary>
	IJsonValue this[string name, string defaultValue] { get; }
	/// <summary>
	/// With emptyIsAbsent set, a null or empty-text member also gives the default.
	/// </summary>
	IJsonValue this[string name, string defaultValue, bool emptyIsAbsent] { get; }
	IJsonValue this[string name, int defaultValue] { get; }
	IJsonValue this[string name, uint defaultValue] { get; }
	IJsonValue this[string name, long defaultValue] { get; }
	IJsonValue this[string name, ulong defaultValue] { get; }
	IJsonValue this[string name, float defaultValue] { get; }
	IJsonValue this[string name, double defaultValue] { get; }
	IJsonValue this[string name, DateTime defaultValue] { get; }
	IJsonValue this[string name, TimeSpan defaultValue] { get; }
	IJsonValue this[string name, Guid defaultValue] { get; }
	IJsonValue this[string name, bool defaultValue] { get; }
	/// <summary>
	/// Names and ObjectItems expose object members; Length and ArrayItems expose array items.
	/// </summary>
	ICollection<string> Names { get; }
	IEnumerable<KeyValuePair<string, IJsonValue>> ObjectItems { get; }
	/// <summary>
	/// AsMutable gives a writable view, while the clone methods produce separate copies with the
	/// chosen mutability.
	/// </summary>
	bool IsMutable { get; }
	IMutableJsonValue AsMutable { get; }
	IMutableJsonValue CreateMutableClone();
	IJsonValue CreateImmutableClone();
	string ToJsonString(string style);
}
