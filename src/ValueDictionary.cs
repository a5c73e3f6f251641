/*
 * Stores a JSON object as two collections that must stay in step: a list of member names in
 * insertion order and a dictionary from name to value. Add is the only place that inserts, and
 * every interface setter goes through Put, which checks mutability first and then calls Add.
 * Enumeration, ObjectValue, cloning and WriteTo all walk the name list, so they share one member
 * order. Clones copy each member value with that value's own clone call, so the copy has new nodes
 * at every level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// A JSON object: named members in the order they were added. A member added again replaces the
/// earlier value in its place. Only a mutable instance accepts edits through IMutableJsonValue;
/// Add is for building a value before it is handed out (the parser uses it).
/// </summary>
internal sealed class ValueDictionary : JsonValueBase, IWritable, IMutableJsonValueDefaults
{
	/// <summary>
	/// Holds each name once, in the order it was first added, and always has the same names as
	/// mMembers.
	/// </summary>
	private readonly List<string> mNames = new List<string>();
	private readonly Dictionary<string, IJsonValue> mMembers = new Dictionary<string, IJsonValue>();
	private readonly bool mMutable;

	public ValueDictionary(bool mutable)
	{
		mMutable = mutable;
	}

	internal void Add(string name, IJsonValue value)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		// Only a new name is appended, so adding "a" again to [a, b] keeps the order a, b and
		// replaces only the value.
		if (!mMembers.ContainsKey(name))
		{
			mNames.Add(name);
		}
		// A null value is stored as NullNode.Instance, so lookups and enumeration return that node
		// rather than null.
		mMembers[name] = value ?? NullNode.Instance;
	}

	/// <summary>
	/// Add does no check, so parsers and the immutable clone can fill an immutable instance; only
	/// interface edits come through here.
	/// </summary>
	private void CheckMutable()
	{
		if (!mMutable)
		{
			throw new InvalidOperationException();
		}
	}

	private void Put(string name, IJsonValue value)
	{
		CheckMutable();
		// The check runs before Add, so a refused edit leaves both collections unchanged.
		Add(name, value);
	}

	protected override bool TryGetMember(string name, out IJsonValue value)
	{
		if (name == null)
		{
			// A null name reports "not found" here, because Dictionary.TryGetValue would throw on
			// a null key.
			value = null;
			return false;
		}
		return mMembers.TryGetValue(name, out value);
	}

	public override bool IsMutable
	{
		get { return mMutable; }
	}

	public override bool IsObject()
	{
		return true;
	}

	public override int Count
	{
		get { return mNames.Count; }
	}

	public override int Length
	{
		get { return mNames.Count; }
	}

	public override ICollection<string> Names
	{
		// The wrapper shares the live list, so later edits show through it, but callers cannot
		// change it.
		get { return new ReadOnlyCollection<string>(mNames); }
	}

	public override IEnumerable<KeyValuePair<string, IJsonValue>> ObjectItems
	{
		get
		{
			// Editing the object during this loop changes mNames, so the List enumerator throws on
			// the next step.
			foreach (string name in mNames)
			{
				yield return new KeyValuePair<string, IJsonValue>(name, mMembers[name]);
			}
		}
	}

	/// <summary>
	/// The member values in order.
	/// </summary>
	public override IEnumerable<IJsonValue> ArrayItems
	{
		get
		{
			foreach (string name in mNames)
			{
				yield return mMembers[name];
			}
		}
	}

	/// <summary>
	/// An object has no scalar form: these reads throw, and it is neither true nor false.
	/// </summary>
	public override string StringValue
	{
		get { throw new InvalidOperationException(); }
	}

	public override long Int64Value
	{
		get { throw new InvalidOperationException(); }
	}

	public override double DoubleValue
	{
		get { throw new InvalidOperationException(); }
	}

	public override bool BooleanValue
	{
		get { throw new InvalidOperationException(); }
	}

	public override bool IsTrue
	{
		get { return false; }
	}

	public override bool IsFalse
	{
		get { return false; }
	}

	/// <summary>
	/// A new dictionary of the members' plain values on every read.
	/// </summary>
	public override object ObjectValue
	{
		get
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (string name in mNames)
			{
				result[name] = mMembers[name].ObjectValue;
			}
			return result;
		}
	}

	public override IMutableJsonValue CreateMutableClone()
	{
		// Nested values get their own mutable clones, so edits to the clone never reach this
		// instance.
		ValueDictionary clone = new ValueDictionary(true);
		foreach (string name in mNames)
		{
			clone.Add(name, mMembers[name].CreateMutableClone());
		}
		return clone;
	}

	public override IJsonValue CreateImmutableClone()
	{
		// Add builds the immutable copy directly, without the CheckMutable that Put would apply.
		ValueDictionary clone = new ValueDictionary(false);
		foreach (string name in mNames)
		{
			clone.Add(name, mMembers[name].CreateImmutableClone());
		}
		return clone;
	}

	public void WriteTo(IJsonWriter writer)
	{
		writer.WriteStartObject();
		foreach (string name in mNames)
		{
			writer.WritePropertyName(name);
			writer.WriteValue(mMembers[name]);
		}
		writer.WriteEndObject();
	}

	#region IMutableJsonValue Members

	/// <summary>
	/// An object is edited by name only; scalar and index operations throw
	/// (IMutableJsonValueDefaults).
	/// </summary>
	void IMutableJsonValue.Clear()
	{
		CheckMutable();
		// Both collections are cleared together to keep them in step.
		mMembers.Clear();
		mNames.Clear();
	}

	void IMutableJsonValue.SetValue(string name, string value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, int value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, uint value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, long value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, ulong value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, float value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, double value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, DateTime value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, TimeSpan value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, bool value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetValue(string name, Guid value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetJsonValue(string name, IJsonValue value)
	{
		Put(name, JsonValueBase.Wrap(value));
	}

	void IMutableJsonValue.SetNull(string name)
	{
		Put(name, NullNode.Instance);
	}

	IMutableJsonValue IMutableJsonValue.SetArray(string name)
	{
		// The new child goes in through Put and is then returned, so the caller fills it in place;
		// if the object is immutable, Put throws and the list is dropped.
		MutableValueList list = new MutableValueList();
		Put(name, list);
		return list;
	}

	IMutableJsonValue IMutableJsonValue.SetDictionary(string name)
	{
		ValueDictionary dictionary = new ValueDictionary(true);
		Put(name, dictionary);
		return dictionary;
	}

	void IMutableJsonValue.Remove(string name)
	{
		CheckMutable();
		// An unknown name changes nothing; the name list is searched only after the dictionary
		// confirms the member existed.
		if (mMembers.Remove(name))
		{
			mNames.Remove(name);
		}
	}

	#endregion
}
