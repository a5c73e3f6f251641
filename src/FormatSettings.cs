using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Key/value store behind ScoreFormatter. Its text form has one "key=value" entry per line; the key
/// is trimmed, the value is kept as written (a backslash escapes a line break as \n, a carriage return
/// as \r and itself as \\). Blank lines, lines starting with '#' and lines without '=' are skipped.
/// A later entry for a key replaces an earlier one.
/// </summary>
internal sealed class FormatSettings : IEnumerable<KeyValuePair<string, string>>
{
	private readonly Dictionary<string, string> _entries = new Dictionary<string, string>(StringComparer.Ordinal);

	internal int Count
	{
		get
		{
			return _entries.Count;
		}
	}

	internal void Set(string key, string value)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		_entries[key] = value;
	}

	internal bool TryGetValue(string key, out string value)
	{
		if (key == null)
		{
			value = null;
			return false;
		}
		return _entries.TryGetValue(key, out value);
	}

	/// <summary>Returns the value for the key, or null when the key has no entry.</summary>
	internal string Get(string key)
	{
		string value;
		return TryGetValue(key, out value) ? value : null;
	}

	internal void Clear()
	{
		_entries.Clear();
	}

	internal bool ContainsKey(string key)
	{
		return key != null && _entries.ContainsKey(key);
	}

	internal static FormatSettings Parse(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		using (TextReader reader = new StringReader(text))
		{
			return Parse(reader);
		}
	}

	internal static FormatSettings Parse(TextReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		FormatSettings settings = new FormatSettings();
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal))
			{
				continue;
			}
			int separator = line.IndexOf('=');
			if (separator <= 0)
			{
				continue;
			}
			string key = line.Substring(0, separator).Trim();
			if (key.Length == 0)
			{
				continue;
			}
			settings.Set(key, Unescape(line.Substring(separator + 1)));
		}
		return settings;
	}

	public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
	{
		return _entries.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>The entries in the text form that Parse reads back.</summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		foreach (KeyValuePair<string, string> entry in _entries)
		{
			builder.Append(entry.Key).Append('=').Append(Escape(entry.Value)).Append('\n');
		}
		return builder.ToString();
	}

	private static string Escape(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}
		return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	private static string Unescape(string value)
	{
		if (value.IndexOf('\\') < 0)
		{
			return value;
		}
		StringBuilder builder = new StringBuilder(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (c == '\\' && i + 1 < value.Length)
			{
				char next = value[i + 1];
				if (next == 'n' || next == 'r' || next == '\\')
				{
					builder.Append(next == 'n' ? '\n' : (next == 'r' ? '\r' : '\\'));
					i++;
					continue;
				}
			}
			builder.Append(c);
		}
		return builder.ToString();
	}
}
