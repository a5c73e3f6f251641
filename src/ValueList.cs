/*
 * Wraps a list of IJsonValue items as a read-only JSON array: every scalar getter and every
 * name-based indexer throws InvalidOperationException, while the index indexer, Count, Length and
 * ArrayItems read the items. The public constructor copies into a fixed-size array, while the
 * protected constructors demand shallow to be true and build a growable List, which GetItems
 * exposes for derived types. ObjectValue, ToJsonString and ToString all walk the current items, so
 * changes made through GetItems show up in them.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

internal class ValueList : IWritable, IJsonValue
{
    private readonly IList<IJsonValue> list;

    /// <summary>
    /// Each item is cast to IJsonValue, so a non-JSON item throws InvalidCastException; the result
    /// is a fixed-size array, so Add or Remove on the list from GetItems throws
    /// NotSupportedException.
    /// </summary>
    public ValueList(ICollection<object> collection)
    {
        this.list = new IJsonValue[collection.Count];

        int i = 0;
        foreach (var item in collection)
            this.list[i++] = ((IJsonValue)item);
    }

    /// <summary>
    /// shallow is only a marker: false throws, and true starts an empty growable list for a derived
    /// type to fill.
    /// </summary>
    protected ValueList(bool shallow)
    {
        if (!shallow)
            throw new ArgumentOutOfRangeException("shallow", "must be true");

        this.list = new List<IJsonValue>();
    }

    /// <summary>
    /// Like the public constructor but into a List sized to the collection's count, so items can
    /// still be added later.
    /// </summary>
    protected ValueList(ICollection<object> collection, bool shallow)
    {
        if (!shallow)
            throw new ArgumentOutOfRangeException("shallow", "must be true");

        this.list = new List<IJsonValue>(collection.Count);
        foreach (var item in collection)
            this.list.Add((IJsonValue)item);
    }

    /// <summary>
    /// Used by CreateImmutableClone; it copies only the item references, so the clone holds the
    /// same item objects in a new fixed-size array.
    /// </summary>
    private ValueList(ICollection<IJsonValue> collection)
    {
        this.list = new IJsonValue[collection.Count];

        int i = 0;
        foreach(IJsonValue v in collection)
            this.list[i++] = v;
    }
    #region Internal Methods

    /// <summary>
    /// Returns the backing list itself, not a copy, so edits to it change this value.
    /// </summary>
    protected internal IList<IJsonValue> GetItems()
    {
        return list;
    }

    #endregion

    #region IJsonValue Members

    String IJsonValue.StringValue
    {
        get { throw new InvalidOperationException(); }
    }

    Int32 IJsonValue.Int32Value
    {
        get { throw new InvalidOperationException(); }
    }

    UInt32 IJsonValue.UInt32Value
    {
        get { throw new InvalidOperationException(); }
    }

    Int64 IJsonValue.Int64Value
    {
        get { throw new InvalidOperationException(); }
    }

    UInt64 IJsonValue.UInt64Value
    {
        get { throw new InvalidOperationException(); }
    }

    Single IJsonValue.SingleValue
    {
        get { throw new InvalidOperationException(); }
    }

    Double IJsonValue.DoubleValue
    {
        get { throw new InvalidOperationException(); }
    }

    DateTime IJsonValue.DateTimeValue
    {
        get { throw new InvalidOperationException(); }
    }

    TimeSpan IJsonValue.TimeSpanValue
    {
        get { throw new InvalidOperationException(); }
    }

    Boolean IJsonValue.BooleanValue
    {
        get { throw new InvalidOperationException(); }
    }

    Guid IJsonValue.GuidValue
    {
        get { throw new InvalidOperationException(); }
    }

    Boolean IJsonValue.IsNull
    {
        get
        {return false;}
    }

    /// <summary>
    /// An array is neither true nor false, so both truth tests report false.
    /// </summary>
    Boolean IJsonValue.IsTrue
    {
        get
        {return false;}
    }

    Boolean IJsonValue.IsFalse
    {
        get
        {return false;}
    }

    Boolean IJsonValue.IsEnumerable { get { return true; } }

    public Boolean IsArray
    {
        get
        { return true; }
    }

    Boolean IJsonValue.IsArray()
    {
        return true;
    }

    Boolean IJsonValue.IsObject()
    {
        return false;
    }

    /// <summary>
    /// Builds a new Object[] on each read, filling each slot from the matching item's own
    /// ObjectValue; a list of three items gives a fresh three-element array.
    /// </summary>
    Object IJsonValue.ObjectValue
    {
        get
        {
            Object[] array = new Object[this.list.Count];

            for (int i = 0; i < this.list.Count; ++i)
                array[i] = this.list[i].ObjectValue;

            return array;

        }
    }
    Object IJsonValue.ToValue(Type type)
    {
        return ValueConverter.ToValue(this, type);
    }
    Int32 IJsonValue.Length
    {
        get
        {return this.list.Count;}
    }

    IJsonValue IJsonValue.this[Int32 index]
    {
        get
        {return list[index];}
    }

    Int32 IJsonValue.Count
    {
        get
        {return this.list.Count;}
    }

    IJsonValue IJsonValue.this[String name]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonLookup.this[String name, IJsonValue fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, String fallback, Boolean emptyIsAbsent]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, String fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, Int32 fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, UInt32 fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, Int64 fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, UInt64 fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, Single fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, Double fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, DateTime fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, TimeSpan fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    IJsonValue IJsonValue.this[String name, Guid fallback]
    {
        get
        { throw new InvalidOperationException(); }
    }

    IJsonValue IJsonValue.this[String name, Boolean fallback]
    {
        get
        {throw new InvalidOperationException();}
    }

    /// <summary>
    /// With no named members, Contains is always false, and Names and ObjectItems return null
    /// rather than empty collections.
    /// </summary>
    Boolean IJsonValue.Contains(String name)
    {
        return false;
    }

    ICollection<String> IJsonValue.Names
    {
        get
        { return null; }
    }

    IEnumerable<KeyValuePair<String, IJsonValue>> IJsonValue.ObjectItems
    {
        get
        { return null; }
    }

    Boolean IJsonValue.IsMutable
    {
        get
        { return false; }
    }

    /// <summary>
    /// Casts this instance, which throws InvalidCastException unless the runtime type also
    /// implements IMutableJsonValue.
    /// </summary>
    IMutableJsonValue IJsonValue.AsMutable
    {
        get
        { return (IMutableJsonValue)this; }
    }

    IMutableJsonValue IJsonValue.CreateMutableClone()
    {
        return ValueCloner.CreateMutableClone(this);
    }

    IJsonValue IJsonValue.CreateImmutableClone()
    {
        return new ValueList(this.list);
    }

    #endregion

    /// <summary>
    /// style is turned into a Boolean that switches indentation, and is separately compared with a
    /// table string to switch ASCII-only output; the writer is disposed after its text is taken.
    /// </summary>
    public String ToJsonString(String style)
    {
        bool indentpart = ValueConverter.ToBoolean(style);
        using (DocumentWriter coder = new DocumentWriter(indentpart))
        {
            coder.SetAsciiOnly(style == StringTable.Get(-1558475193));
            coder.WriteValue(this.list);
            return coder.ToString();
        }
    }

    #region IEnumerable<IJsonValue> Members

    IEnumerable<IJsonValue> IJsonValue.ArrayItems
    {
        get
        { return this.list;}
    }

    #endregion

    #region IWritable Members

    /// <summary>
    /// Writes the backing list as one value, so the writer decides how each item is rendered.
    /// </summary>
    void IWritable.WriteTo(IJsonWriter writer)
    {
        writer.WriteValue(this.list);
    }

    #endregion

    public override String ToString()
    {
        return ToJsonString(null);
    }
}
