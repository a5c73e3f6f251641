/*
 * Writable JSON value: SetValue sets this value itself, the SetValueAt and InsertValueAt families
 * with their Null, Array and Dictionary forms work on array items by index, and the name-keyed
 * methods work on object members. The typed overloads cover the eleven types IJsonValue has typed
 * reads for, from string through Guid.
 */
using System;

internal interface IMutableJsonValue: IJsonValue {
	void SetValue(string value);
	void SetValue(int value);
	void SetValue(uint value);
	void SetValue(long value);
	void SetValue(ulong value);
	void SetValue(float value);
	void SetValue(double value);
	void SetValue(DateTime value);
	void SetValue(TimeSpan value);
	void SetValue(bool value);
	void SetValue(Guid value);
	/// <summary>
	/// The IJsonValue overload takes any value, so objects and arrays can be set as well as
	/// scalars.
	/// </summary>
	void SetValue(IJsonValue value);
	void SetNull();
	void SetValueAt(int index, string value);
	void SetValueAt(int index, int value);
	void SetValueAt(int index, uint value);
	void SetValueAt(int index, long value);
	void SetValueAt(int index, ulong value);
	void SetValueAt(int index, float value);
	void SetValueAt(int index, double value);
	void SetValueAt(int index, DateTime value);
	void SetValueAt(int index, TimeSpan value);
	void SetValueAt(int index, bool value);
	void SetValueAt(int index, Guid value);
	void SetValueAt(int index, IJsonValue value);
	void SetNullAt(int index);
	/// <summary>
	/// These return the container as IMutableJsonValue so the caller can fill it.
	/// </summary>
	IMutableJsonValue SetArrayAt(int index);
	IMutableJsonValue SetDictionaryAt(int index);
	void InsertValueAt(int index, string value);
	void InsertValueAt(int index, int value);
	void InsertValueAt(int index, uint value);
	void InsertValueAt(int index, long value);
	void InsertValueAt(int index, ulong value);
	void InsertValueAt(int index, float value);
	void InsertValueAt(int index, double value);
	void InsertValueAt(int index, DateTime value);
	void InsertValueAt(int index, TimeSpan value);
	void InsertValueAt(int index, bool value);
	void InsertValueAt(int index, Guid value);
	void InsertValueAt(int index, IJsonValue value);
	void InsertNullAt(int index);
	IMutableJsonValue InsertArrayAt(int index);
	IMutableJsonValue InsertDictionaryAt(int index);
	/// <summary>
	/// Returns nothing, unlike IJsonNode.RemoveAt, which returns a node.
	/// </summary>
	void RemoveAt(int index);
	void Clear();
	/// <summary>
	/// The name-keyed setters repeat the same eleven typed overloads with the member name first.
	/// </summary>
	void SetValue(string name, string value);
	void SetValue(string name, int value);
	void SetValue(string name, uint value);
	void SetValue(string name, long value);
	void SetValue(string name, ulong value);
	void SetValue(string name, float value);
	void SetValue(string name, double value);
	void SetValue(string name, DateTime value);
	void SetValue(string name, TimeSpan value);
	void SetValue(string name, bool value);
	void SetValue(string name, Guid value);
	/// <summary>
	/// Named IJsonValue setter is SetJsonValue, not a SetValue overload.
	/// </summary>
	void SetJsonValue(string name, IJsonValue value);
	/// <summary>
	/// Takes a member name, where SetNull() takes none.
	/// </summary>
	void SetNull(string name);
	IMutableJsonValue SetArray(string name);
	IMutableJsonValue SetDictionary(string name);
	/// <summary>
	/// Takes a member name; RemoveAt takes an item index.
	/// </summary>
	void Remove(string name);
}
