/*
 * Represents an array node in a JSON-like tree. It holds an ordered list of child nodes and
 * answers IJsonNode queries with array behaviour, while every scalar getter and keyed setter
 * throws InvalidOperationException. Children enter only through the IJsonNode Add overloads, and
 * each overload builds a keyless value node and appends it via AddItem. The IJsonAccessor GetOrAdd
 * methods route to those Add methods when the key is null or empty, and keyed lookups give null,
 * false or a throw. The items list is the only state; Clear and RemoveAt shrink it, and IsNull
 * turns true again whenever it is empty.
 */
using System;
using System.Collections.Generic;

internal sealed class ArrayValueNode : IJsonAccessor, IJsonNode
{
    #region Fields

    private readonly string key;
    /// <summary>
    /// Order of insertion is the array order, which the indexer, Length and RemoveAt rely on; the
    /// reference is fixed but the contents change.
    /// </summary>
    private readonly List<IJsonNode> items;

    #endregion

    #region Constructors

    public ArrayValueNode(string key)
    {
        this.key = key;
        this.items = new List<IJsonNode>();
    }

    #endregion

    #region Properties

    string IJsonNode.Key
    {
        get { return this.key; }
    }

    bool IJsonNode.IsEnumerable
    {
        get { return true; }
    }

    /// <summary>
    /// Reports true only while no items are present.
    /// </summary>
    public bool IsNull
    {
        // An array that was never filled, or was emptied by Clear or RemoveAt, reports null here,
        // the same as an absent value.
        get { return this.items.Count == 0; }
    }

    bool IJsonNode.IsNull()
    {
        return this.IsNull;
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

    JsonType IJsonNode.Type
    {
        get { return JsonType.Array; }
    }

    int IJsonNode.Length
    {
        get { return this.items.Count; }
    }

    IJsonNode IJsonNode.this[int index]
    {
        // Delegates to List indexing, so an out-of-range index throws ArgumentOutOfRangeException,
        // unlike RemoveAt, which returns null.
        get { return this.items[index]; }
    }

    IEnumerable<IJsonNode> IJsonNode.ArrayItems
    {
        // Returns the backing list itself, so adding or removing items while a caller enumerates
        // it makes the enumerator throw on its next step.
        get { return this.items; }
    }

    #endregion

    #region Accessor

    int IJsonAccessor.GetCount()
    {
        return this.items.Count;
    }

    IJsonNode IJsonAccessor.GetNode(string key)
    {
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.Set(string key, int value)
    {
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.Set(string key, string value)
    {
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.Set(string key, double value)
    {
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.Set(string key, byte[] value)
    {
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.Set(string key, DateTime value)
    {
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.Set(string key, bool value)
    {
        throw new InvalidOperationException();
    }

    ICollection<string> IJsonAccessor.GetKeys()
    {
        // Arrays have no keys, so this returns null rather than an empty collection and callers
        // must check for null.
        return null;
    }

    bool IJsonAccessor.ContainsKey(string key)
    {
        return false;
    }

    IEnumerable<KeyValuePair<string, IJsonNode>> IJsonAccessor.GetEntries()
    {
        // Like GetKeys, this gives null instead of an empty sequence.
        return null;
    }

    /// <summary>
    /// GetOrAdd appends when the key is null or empty, since array items carry no key, and
    /// returns the new node. Any other key throws.
    /// </summary>
    IJsonNode IJsonAccessor.GetOrAdd(string key, int value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).Add(value);
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetOrAdd(string key, string value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).Add(value);
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetOrAdd(string key, double value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).Add(value);
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetOrAdd(string key, byte[] value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).Add(value);
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetOrAdd(string key, DateTime value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).Add(value);
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetOrAdd(string key, bool value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).Add(value);
        }
        throw new InvalidOperationException();
    }

    /// <summary>
    /// With no key, GetOrAddDictionary appends a new dictionary and GetOrAddArray appends a new array.
    /// </summary>
    IJsonNode IJsonAccessor.GetOrAddDictionary(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).AddNewDictionary();
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetOrAddArray(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return ((IJsonNode)this).AddNewArray();
        }
        throw new InvalidOperationException();
    }

    IJsonNode IJsonAccessor.GetArray(string key)
    {
        // Returns null for every key, including null or empty, unlike GetOrAddArray, which appends
        // on an empty key.
        return null;
    }

    void IJsonAccessor.Clear()
    {
        // After this, Length and GetCount are 0 and IsNull is true.
        this.items.Clear();
    }

    #endregion

    #region Items

    private IJsonNode AddItem(IJsonNode node)
    {
        // Returning the same node lets each Add overload hand the new child back, so a caller can
        // fill a nested container it just appended.
        this.items.Add(node);
        return node;
    }

    IJsonNode IJsonNode.Add(int value)
    {
        // Array elements are positional, so every child is created with a null key.
        return this.AddItem(new IntegerValue(null, value));
    }

    IJsonNode IJsonNode.Add(string value)
    {
        return this.AddItem(new TextValue(null, value));
    }

    IJsonNode IJsonNode.Add(double value)
    {
        return this.AddItem(new FloatValue(null, value));
    }

    IJsonNode IJsonNode.Add(byte[] value)
    {
        return this.AddItem(new BinaryDataValue(null, value));
    }

    IJsonNode IJsonNode.Add(DateTime value)
    {
        return this.AddItem(new DateValue(null, value));
    }

    IJsonNode IJsonNode.Add(bool value)
    {
        return this.AddItem(new PropertyListBoolean(null, value));
    }

    IJsonNode IJsonNode.AddNewDictionary()
    {
        return this.AddItem(new PropertyListContainer(null));
    }

    IJsonNode IJsonNode.AddNewArray()
    {
        return this.AddItem(new ArrayValueNode(null));
    }

    IJsonNode IJsonNode.RemoveAt(int index)
    {
        // With 3 items, index 1 removes and returns the second node and shifts the third down to
        // index 1; index 3 or -1 returns null and leaves the list as it was.
        if (index >= 0 && index < this.items.Count)
        {
            IJsonNode node = this.items[index];
            this.items.RemoveAt(index);
            return node;
        }
        return null;
    }

    #endregion
}
