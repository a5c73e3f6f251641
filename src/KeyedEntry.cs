/*
 * Holds the key, value and attributes of one entry. All three are fixed at construction because
 * every setter is private.
 */
using System;

sealed class KeyedEntry : EntryBase
{
	private string      mKey;
	private object      mValue;
	private IJsonValue  mAttributes;

	public KeyedEntry(string key, EntryContext context, object value, IJsonValue attributes) : base(context)
	{
		// An empty key is rejected with the same ArgumentNullException as a null key. The value
		// and the attributes may be null.
		if (string.IsNullOrEmpty(key))
		{
			throw new ArgumentNullException("key");
		}
		SetKey(key);
		SetValue(value);
		SetAttributes(attributes);
	}

	public string GetKey()
	{
		return mKey;
	}

	private void SetKey(string key)
	{
		mKey = key;
	}

	public object GetValue()
	{
		return mValue;
	}

	private void SetValue(object value)
	{
		mValue = value;
	}

	public IJsonValue GetAttributes()
	{
		return mAttributes;
	}

	private void SetAttributes(IJsonValue attributes)
	{
		mAttributes = attributes;
	}
}
