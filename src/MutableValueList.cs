/*
 * Every edit works directly on the list that GetItems() returns. Scalar values are wrapped by
 * JsonValueBase.Wrap before they are stored. SetValueAt replaces one existing item, while
 * InsertValueAt shifts the items from that index onward. The array and dictionary variants create
 * an empty mutable container, put it in the slot and return it, so the caller fills the nested
 * value in place. Null is stored as the shared NullNode.Instance instead of a new node each time.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The growable, mutable form of ValueList. Items are edited by index (InsertValueAt(Count, v)
/// appends); scalar and name operations throw (IMutableJsonValueDefaults).
/// </summary>
internal sealed class MutableValueList : ValueList, IJsonValue, IMutableJsonValueDefaults
{
	public MutableValueList() : base(true)
	{
	}

	public MutableValueList(ICollection<object> items) : base(items, true)
	{
	}

	/// <summary>
	/// Implemented explicitly on IJsonValue, so a caller holding the list through that interface
	/// sees it as mutable.
	/// </summary>
	bool IJsonValue.IsMutable
	{
		get { return true; }
	}

	void IMutableJsonValue.SetValueAt(int index, string value)
	{
		// This replaces the item, so Count does not change and index must name an item that
		// already exists; this never grows the list.
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, int value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, uint value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, long value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, ulong value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, float value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, double value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, DateTime value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, TimeSpan value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, bool value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, Guid value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetValueAt(int index, IJsonValue value)
	{
		GetItems()[index] = JsonValueBase.Wrap(value);
	}

	void IMutableJsonValue.SetNullAt(int index)
	{
		// Every null slot refers to the same NullNode.Instance, so null items are not separate
		// objects.
		GetItems()[index] = NullNode.Instance;
	}

	IMutableJsonValue IMutableJsonValue.SetArrayAt(int index)
	{
		// The same object is stored and returned, so values the caller later adds through the
		// returned list appear inside this one.
		MutableValueList list = new MutableValueList();
		GetItems()[index] = list;
		return list;
	}

	IMutableJsonValue IMutableJsonValue.SetDictionaryAt(int index)
	{
		// As with SetArrayAt, the returned dictionary is the stored one, and edits to it show
		// here.
		ValueDictionary dictionary = new ValueDictionary(true);
		GetItems()[index] = dictionary;
		return dictionary;
	}

	void IMutableJsonValue.InsertValueAt(int index, string value)
	{
		// Insert moves the item at index and all after it up by one, and index may run from 0 to
		// Count. For example, [a, b] with InsertValueAt(1, x) becomes [a, x, b], and
		// InsertValueAt(2, x) becomes [a, b, x].
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, int value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, uint value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, long value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, ulong value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, float value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, double value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, DateTime value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, TimeSpan value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, bool value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, Guid value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertValueAt(int index, IJsonValue value)
	{
		GetItems().Insert(index, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.InsertNullAt(int index)
	{
		GetItems().Insert(index, NullNode.Instance);
	}

	IMutableJsonValue IMutableJsonValue.InsertArrayAt(int index)
	{
		MutableValueList list = new MutableValueList();
		// The nested list is inserted before it is returned, so it keeps its position even while
		// the caller is still filling it.
		GetItems().Insert(index, list);
		return list;
	}

	IMutableJsonValue IMutableJsonValue.InsertDictionaryAt(int index)
	{
		ValueDictionary dictionary = new ValueDictionary(true);
		GetItems().Insert(index, dictionary);
		return dictionary;
	}

	void IMutableJsonValue.RemoveAt(int index)
	{
		// The items after index each move down by one, so an index held before the call may point
		// to a different item afterwards.
		GetItems().RemoveAt(index);
	}

	void IMutableJsonValue.Clear()
	{
		GetItems().Clear();
	}
}
