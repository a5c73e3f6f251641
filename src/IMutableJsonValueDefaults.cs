/*
 * Gives each IMutableJsonValue member a default body, using C# default interface members, so a
 * JSON value class only writes the operations it supports and any other call fails with an
 * InvalidOperationException that carries no message. Every member is an explicit implementation,
 * so these defaults are reached only through an IMutableJsonValue reference, not through the class
 * type. A class that declares its own matching member replaces the default for that member alone.
 * The members fall into whole-value setters, index-based setters and inserters, and name-based
 * setters. A list type, for example, writes the index group and keeps the throwing defaults for
 * the rest. This needs a runtime that supports default interface methods.
 */
using System;

/// <summary>
/// IMutableJsonValue with every operation throwing InvalidOperationException. A JSON value that
/// supports only some of the operations (a scalar, a list, an object) implements this and writes
/// just the ones it supports.
/// </summary>
internal interface IMutableJsonValueDefaults : IMutableJsonValue
{
	/// <summary>
	/// Whole-value setters replace the value itself, one overload per supported type. A scalar
	/// overrides these, while a list or object keeps the throw.
	/// </summary>
	void IMutableJsonValue.SetValue(string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// SetNull takes no argument. A call such as SetValue(null) would not compile, because the
	/// string and IJsonValue overloads both accept a null literal and neither is more specific.
	/// </summary>
	void IMutableJsonValue.SetNull()
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Index-based setters overwrite the element at index. What an out-of-range index does is left
	/// to the list type that overrides them.
	/// </summary>
	void IMutableJsonValue.SetValueAt(int index, string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValueAt(int index, IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetNullAt(int index)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Returns the child value it creates, so the caller can keep writing into it in place.
	/// SetDictionaryAt below works the same way.
	/// </summary>
	IMutableJsonValue IMutableJsonValue.SetArrayAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.SetDictionaryAt(int index)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Inserters place a new element at index rather than overwriting one. Each overload mirrors a
	/// SetValueAt overload of the same type.
	/// </summary>
	void IMutableJsonValue.InsertValueAt(int index, string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, Guid value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertValueAt(int index, IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.InsertNullAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.InsertArrayAt(int index)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.InsertDictionaryAt(int index)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// RemoveAt is the only index operation here that takes no value.
	/// </summary>
	void IMutableJsonValue.RemoveAt(int index)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Clear has neither index nor name, so a list type and an object type may each override it.
	/// </summary>
	void IMutableJsonValue.Clear()
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Name-based setters, for JSON objects. Their two parameters keep them apart from the
	/// one-argument whole-value overloads of the same name.
	/// </summary>
	void IMutableJsonValue.SetValue(string name, string value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, int value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, uint value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, long value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, ulong value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, float value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, double value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, DateTime value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, TimeSpan value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, bool value)
	{
		throw new InvalidOperationException();
	}

	void IMutableJsonValue.SetValue(string name, Guid value)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// The IJsonValue overload is named SetJsonValue rather than SetValue. So SetValue(name, null)
	/// binds only to the string overload, since null cannot convert to the value types.
	/// </summary>
	void IMutableJsonValue.SetJsonValue(string name, IJsonValue value)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// The named counterpart of SetNull(): it makes the member called name null.
	/// </summary>
	void IMutableJsonValue.SetNull(string name)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Like SetArrayAt, returns the created child for further writes.
	/// </summary>
	IMutableJsonValue IMutableJsonValue.SetArray(string name)
	{
		throw new InvalidOperationException();
	}

	IMutableJsonValue IMutableJsonValue.SetDictionary(string name)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// The named counterpart of RemoveAt.
	/// </summary>
	void IMutableJsonValue.Remove(string name)
	{
		throw new InvalidOperationException();
	}
}
