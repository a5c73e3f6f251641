using System;
using System.Collections;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// The named values behind a Context: strings, ints, nested objects (AddObject) and other values
/// (AddItem). Names keep the order they were first added in; adding an existing name replaces its
/// value in place.
/// </summary>
internal sealed class ContextStore : IContextItem
{
	private readonly List<string> _names = new List<string>();
	private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.Ordinal);

	/// <summary>
	/// Replaces the content with the members of a JSON object: text stays text, whole numbers in
	/// the int range become ints, objects become nested stores, anything else keeps its plain value.
	/// Null or non-object data leaves the store empty.
	/// </summary>
	internal void InitializeValuesFromJSON(IJsonValue data)
	{
		Clear();
		if (data == null || !data.IsObject())
		{
			return;
		}
		foreach (KeyValuePair<string, IJsonValue> entry in data.ObjectItems)
		{
			IJsonValue value = entry.Value;
			if (value == null || value.IsNull)
			{
				AddItem(entry.Key, null);
			}
			else if (value.IsObject())
			{
				ContextStore nested = new ContextStore();
				nested.InitializeValuesFromJSON(value);
				AddItem(entry.Key, nested);
			}
			else
			{
				object plain = value.ObjectValue;
				if (plain is long && (long)plain >= int.MinValue && (long)plain <= int.MaxValue)
				{
					plain = (int)(long)plain;
				}
				AddItem(entry.Key, plain);
			}
		}
	}

	/// <summary>Writes the store as one JSON object, nested stores as nested objects.</summary>
	internal void SaveToData(IJsonWriter writer)
	{
		using (writer.BeginObject())
		{
			foreach (string name in _names)
			{
				object value = _values[name];
				writer.WritePropertyName(name);
				if (value is ContextStore)
				{
					((ContextStore)value).SaveToData(writer);
				}
				else
				{
					writer.WriteValue(value);
				}
			}
		}
	}

	public void Add(string name, string value)
	{
		AddItem(name, value);
	}

	public void Add(string name, int value)
	{
		AddItem(name, value);
	}

	public void AddItem(string name, object value)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		if (!_values.ContainsKey(name))
		{
			_names.Add(name);
		}
		_values[name] = value;
	}

	/// <summary>Adds (or replaces the name with) a new empty nested object and returns it.</summary>
	public IContextItem AddObject(string name)
	{
		ContextStore nested = new ContextStore();
		AddItem(name, nested);
		return nested;
	}

	public bool Contains(string name)
	{
		return name != null && _values.ContainsKey(name);
	}

	/// <summary>The value under name, or null when the name is absent.</summary>
	public object Get(string name)
	{
		object value;
		return (name != null && _values.TryGetValue(name, out value)) ? value : null;
	}

	public void Remove(string name)
	{
		if (name != null && _values.Remove(name))
		{
			_names.Remove(name);
		}
	}

	public void Clear()
	{
		_names.Clear();
		_values.Clear();
	}

	public int Count
	{
		get
		{
			return _names.Count;
		}
	}

	public string this[string name, string defaultValue]
	{
		get
		{
			string value = Get(name) as string;
			return value ?? defaultValue;
		}
	}

	public int this[string name, int defaultValue]
	{
		get
		{
			object value = Get(name);
			return (value is int) ? (int)value : defaultValue;
		}
	}

	public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
	{
		foreach (string name in _names)
		{
			yield return new KeyValuePair<string, object>(name, _values[name]);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
