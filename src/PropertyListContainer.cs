/*
 * Keeps each child twice: mKeys records the order keys were first added, and mNodes maps keys to
 * nodes. Put is the only method that adds, and Clear empties both, so the two always hold the same
 * key set. Each Set overload wraps its value in a typed scalar node, such as TextValue or
 * PropertyListBoolean, keyed by the same key, and stores it through Put. GetNode, GetOrAdd and
 * GetArray look children up through Find. On the IJsonNode side the container reports itself as
 * Dictionary and never null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A property-list dictionary node: child nodes by key, in the order added. The GetOrAdd forms
/// return the child already under the key, or add the given value (GetOrAddDictionary(key) a new dictionary,
/// GetOrAddArray(key) a new array) when there is none; Set replaces the child. It has no scalar form
/// and no items, so those members throw.
/// </summary>
internal sealed class PropertyListContainer : IJsonAccessor, IJsonNode
{
	private readonly string mKey;
	/// <summary>
	/// Holds each key once, in first-insertion order; GetCount, GetKeys and GetEntries read it, so
	/// they follow this order rather than the dictionary's.
	/// </summary>
	private readonly List<string> mKeys = new List<string>();
	private readonly Dictionary<string, IJsonNode> mNodes = new Dictionary<string, IJsonNode>();

	public PropertyListContainer(string key)
	{
		mKey = key;
	}

	/// <summary>
	/// A null key throws here, while Find only returns null for one. A key already present keeps
	/// its place in mKeys and only its node is replaced: with keys a, b, calling Set("a", 7) leaves
	/// the order a, b. The stored node is returned so that Set and GetOrAdd can pass it straight
	/// back.
	/// </summary>
	private IJsonNode Put(string key, IJsonNode node)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		if (!mNodes.ContainsKey(key))
		{
			mKeys.Add(key);
		}
		mNodes[key] = node;
		return node;
	}

	/// <summary>
	/// A null key gives null instead of throwing. A GetOrAdd with a null key therefore falls
	/// through to Set, and Put then throws ArgumentNullException.
	/// </summary>
	private IJsonNode Find(string key)
	{
		IJsonNode node;
		if (key != null && mNodes.TryGetValue(key, out node))
		{
			return node;
		}
		return null;
	}

	#region IJsonNode members

	string IJsonNode.Key
	{
		get { return mKey; }
	}

	bool IJsonNode.IsEnumerable
	{
		get { return false; }
	}

	bool IJsonNode.IsNull()
	{
		return false;
	}

	int IJsonNode.Int32Value
	{
		get { throw new InvalidOperationException(); }
	}

	string IJsonNode.StringValue
	{
		get { throw new InvalidOperationException(); }
	}

	double IJsonNode.DoubleValue
	{
		get { throw new InvalidOperationException(); }
	}

	byte[] IJsonNode.BinaryValue
	{
		get { throw new InvalidOperationException(); }
	}

	DateTime IJsonNode.DateTimeValue
	{
		get { throw new InvalidOperationException(); }
	}

	bool IJsonNode.BooleanValue
	{
		get { throw new InvalidOperationException(); }
	}

	/// <summary>
	/// GetArray compares a child's Type with Array, so a nested container is never returned from
	/// it.
	/// </summary>
	JsonType IJsonNode.Type
	{
		get { return JsonType.Dictionary; }
	}

	int IJsonNode.Length
	{
		get { throw new InvalidOperationException(); }
	}

	IJsonNode IJsonNode.this[int index]
	{
		get { throw new InvalidOperationException(); }
	}

	IEnumerable<IJsonNode> IJsonNode.ArrayItems
	{
		get { throw new InvalidOperationException(); }
	}

	IJsonNode IJsonNode.Add(int value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.Add(string value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.Add(double value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.Add(byte[] value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.Add(DateTime value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.Add(bool value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.AddNewDictionary()
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.AddNewArray()
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonNode.RemoveAt(int index)
	{
		throw new InvalidOperationException();
	}

	#endregion

	#region IJsonAccessor members

	int IJsonAccessor.GetCount()
	{
		return mKeys.Count;
	}

	IJsonNode IJsonAccessor.GetNode(string key)
	{
		return Find(key);
	}

	IJsonNode IJsonAccessor.Set(string key, int value)
	{
		return Put(key, new IntegerValue(key, value));
	}

	IJsonNode IJsonAccessor.Set(string key, string value)
	{
		return Put(key, new TextValue(key, value));
	}

	IJsonNode IJsonAccessor.Set(string key, double value)
	{
		return Put(key, new FloatValue(key, value));
	}

	IJsonNode IJsonAccessor.Set(string key, byte[] value)
	{
		return Put(key, new BinaryDataValue(key, value));
	}

	IJsonNode IJsonAccessor.Set(string key, DateTime value)
	{
		return Put(key, new DateValue(key, value));
	}

	IJsonNode IJsonAccessor.Set(string key, bool value)
	{
		return Put(key, new PropertyListBoolean(key, value));
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, int value)
	{
		// An existing child is returned whatever its type, and the given value is then ignored. If
		// "x" holds a text node, GetOrAdd("x", 5) returns that text node.
		return Find(key) ?? ((IJsonAccessor)this).Set(key, value);
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, string value)
	{
		return Find(key) ?? ((IJsonAccessor)this).Set(key, value);
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, double value)
	{
		return Find(key) ?? ((IJsonAccessor)this).Set(key, value);
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, byte[] value)
	{
		return Find(key) ?? ((IJsonAccessor)this).Set(key, value);
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, DateTime value)
	{
		return Find(key) ?? ((IJsonAccessor)this).Set(key, value);
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, bool value)
	{
		return Find(key) ?? ((IJsonAccessor)this).Set(key, value);
	}

	IJsonNode IJsonAccessor.GetOrAddDictionary(string key)
	{
		return Find(key) ?? Put(key, new PropertyListContainer(key));
	}

	IJsonNode IJsonAccessor.GetOrAddArray(string key)
	{
		return Find(key) ?? Put(key, new ArrayValueNode(key));
	}

	/// <summary>
	/// The array under the key, or null when there is none or the child is not an array.
	/// </summary>
	IJsonNode IJsonAccessor.GetArray(string key)
	{
		IJsonNode node = Find(key);
		return (node != null && node.Type == JsonType.Array) ? node : null;
	}

	ICollection<string> IJsonAccessor.GetKeys()
	{
		// A read-only view over mKeys rather than a copy, so later additions and Clear show
		// through it.
		return mKeys.AsReadOnly();
	}

	bool IJsonAccessor.ContainsKey(string key)
	{
		return key != null && mNodes.ContainsKey(key);
	}

	IEnumerable<KeyValuePair<string, IJsonNode>> IJsonAccessor.GetEntries()
	{
		// Copied into a new list, so the result does not change when keys are set or cleared
		// later.
		List<KeyValuePair<string, IJsonNode>> entries = new List<KeyValuePair<string, IJsonNode>>();
		foreach (string key in mKeys)
		{
			entries.Add(new KeyValuePair<string, IJsonNode>(key, mNodes[key]));
		}
		return entries;
	}

	void IJsonAccessor.Clear()
	{
		// Both collections are cleared together to keep them holding the same keys.
		mKeys.Clear();
		mNodes.Clear();
	}

	#endregion

}
