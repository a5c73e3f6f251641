using System;
using System.Collections.Generic;

/// <summary>
/// DefaultMemberAttribute names "Item" as the default member, although this interface declares no
/// indexer itself.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal interface IJsonAccessor {
	/// <summary>
	/// Number of members (items for an array); GetNode reads the member of that key, null when
	/// absent.
	/// </summary>
	int GetCount();
	IJsonNode GetNode(string key);
	IJsonNode Set(string key, int value);
	IJsonNode Set(string key, string value);
	IJsonNode Set(string key, double value);
	IJsonNode Set(string key, byte[] value);
	IJsonNode Set(string key, DateTime value);
	IJsonNode Set(string key, bool value);
	/// <summary>
	/// GetOrAdd returns the member under the key, storing the given value first when it is absent.
	/// </summary>
	IJsonNode GetOrAdd(string key, int defaultValue);
	IJsonNode GetOrAdd(string key, string defaultValue);
	IJsonNode GetOrAdd(string key, double defaultValue);
	IJsonNode GetOrAdd(string key, byte[] defaultValue);
	IJsonNode GetOrAdd(string key, DateTime defaultValue);
	IJsonNode GetOrAdd(string key, bool defaultValue);
	IJsonNode GetOrAddDictionary(string key);
	IJsonNode GetOrAddArray(string key);
	IJsonNode GetArray(string key);
	ICollection<string> GetKeys();
	bool ContainsKey(string key);
	IEnumerable<KeyValuePair<string, IJsonNode>> GetEntries();
	/// <summary>
	/// Removes every member or item.
	/// </summary>
	void Clear();
}
