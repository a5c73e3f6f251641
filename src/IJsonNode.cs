/*
 * JSON tree node: to the keyed member access of IJsonAccessor it adds typed reads of its own
 * value, indexed items, and appending scalars or new containers.
 */
using System;
using System.Collections.Generic;

internal interface IJsonNode : IJsonAccessor {
	string Key { get; }
	bool IsEnumerable { get; }
	bool IsNull();
	int Int32Value { get; }
	string StringValue { get; }
	double DoubleValue { get; }
	byte[] BinaryValue { get; }
	DateTime DateTimeValue { get; }
	bool BooleanValue { get; }
	/// <summary>
	/// JsonType has no null member; IsNull() is a separate check.
	/// </summary>
	JsonType Type { get; }
	int Length { get; }
	IJsonNode this[int index] { get; }
	IEnumerable<IJsonNode> ArrayItems { get; }
	IJsonNode Add(int value);
	IJsonNode Add(string value);
	IJsonNode Add(double value);
	IJsonNode Add(byte[] value);
	IJsonNode Add(DateTime value);
	IJsonNode Add(bool value);
	/// <summary>
	/// Append a new empty dictionary or array and return it for filling.
	/// </summary>
	IJsonNode AddNewDictionary();
	IJsonNode AddNewArray();
	IJsonNode RemoveAt(int index);
}
