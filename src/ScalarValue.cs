/*
 * Base for leaf JSON values that carry a key and a fixed JsonType. Each IJsonNode value getter
 * calls one abstract Read method that the subclass implements, so conversions and any exceptions
 * they throw come from the subclass. Calls that treat the node as an object or an array throw
 * InvalidOperationException; ContainsKey instead answers false and IsEnumerable reports false. The
 * interface members are implemented explicitly, so they are reached only through IJsonNode or
 * IJsonAccessor references. IsNull and ToString are the only public members.
 */
using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API;

abstract class ScalarValue : IJsonAccessor, IJsonNode
{
	private readonly string           mKey;
	private readonly JsonType         mType;

	/// <summary>
	/// The key may be null or empty, in which case ToString prints only the value.
	/// </summary>
	protected ScalarValue(string key, JsonType type)
	{
		mKey      = key;
		mType     = type;
	}

	#region IJsonNode members

	string IJsonNode.Key
	{
		get
		{
			return mKey;
		}
	}

	bool IJsonNode.IsEnumerable
	{
		get
		{
			return false;
		}
	}

	protected abstract int ReadInt32();

	/// <summary>
	/// A scalar always reports non-null whatever it wraps; a TextValue holding null still answers
	/// false.
	/// </summary>
	public bool IsNull()
	{
		return false;
	}

	int IJsonNode.Int32Value
	{
		get
		{
			return ReadInt32();
		}
	}

	protected abstract string ReadString();

	string IJsonNode.StringValue
	{
		get
		{
			return ReadString();
		}
	}
	
	protected abstract double ReadDouble();

	double IJsonNode.DoubleValue
	{
		get
		{
			return ReadDouble();
		}
	}
	
	/// <summary>
	/// Binary reads throw for every scalar, since there is no Read method for bytes.
	/// </summary>
	byte[] IJsonNode.BinaryValue
	{
		get
		{
			throw new InvalidOperationException();
		}
	}
	
	protected abstract DateTime ReadDateTime();

	DateTime IJsonNode.DateTimeValue
	{
		get
		{
			return ReadDateTime();
		}
	}
	
	protected abstract bool ReadBoolean();

	bool IJsonNode.BooleanValue
	{
		get
		{
			return ReadBoolean();
		}
	}

	JsonType IJsonNode.Type
	{
		get
		{
			return mType;
		}
	}

	#endregion

	#region IJsonAccessor members

	int IJsonAccessor.GetCount()
	{
		throw new InvalidOperationException();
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
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Answers false instead of throwing, so a key probe on a scalar returns no while every other
	/// accessor call throws.
	/// </summary>
	bool IJsonAccessor.ContainsKey(string key)
	{
		return false;
	}

	IEnumerable<KeyValuePair<string, IJsonNode>> IJsonAccessor.GetEntries()
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, int value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, string value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, double value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, byte[] value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, DateTime value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAdd(string key, bool value)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAddDictionary(string key)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetOrAddArray(string key)
	{
		throw new InvalidOperationException();
	}

	IJsonNode IJsonAccessor.GetArray(string key)
	{
		throw new InvalidOperationException();
	}

	void IJsonAccessor.Clear()
	{
		throw new InvalidOperationException();
	}

	#endregion

	#region IJsonNode array members

	/// <summary>
	/// The array members throw as well, so length, indexing, adding and removing all fail on a
	/// scalar.
	/// </summary>
	int IJsonNode.Length
	{
		get
		{
			throw new InvalidOperationException();
		}
	}

	IJsonNode IJsonNode.this[int index]
	{
		get
		{
			throw new InvalidOperationException();
		}
	}

	IEnumerable<IJsonNode> IJsonNode.ArrayItems
	{
		get
		{
			throw new InvalidOperationException();
		}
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

	public override string ToString()
	{
		// With key "score" and an IntegerValue of 5 this yields "score:5"; with no key it yields
		// "5".
		return String.IsNullOrEmpty(mKey) ? ReadString() : mKey + ":" + ReadString();
	}
}
