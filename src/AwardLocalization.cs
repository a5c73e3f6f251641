using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// The award texts of one language. Texts are looked up by key: TitleKeyFor(awardId) and
/// DescriptionKeyFor(awardId), i.e. the award id, '.', and the award's name or description key.
/// Content is a JSON object, either flat ({"id.key": "text"}) or nested by award
/// ({"id": {"key": "text"}}); nested names are joined with '.'.
/// </summary>
internal sealed class AwardLocalization
{
	/// <summary>Key of the language code in an award's language entry.</summary>
	private const string LanguageKey = "language";

	private readonly string _code;
	private readonly Dictionary<string, string> _texts = new Dictionary<string, string>(StringComparer.Ordinal);

	internal AwardLocalization(string languageID, string content)
	{
		if (string.IsNullOrEmpty(languageID))
		{
			throw new ArgumentNullException("languageID");
		}
		_code = languageID;
		if (!string.IsNullOrEmpty(content))
		{
			AddTexts(null, JsonText.Parse(content));
		}
	}

	internal AwardLocalization(string languageID, Stream content)
		: this(languageID, ReadAll(content))
	{
	}

	/// <summary>
	/// One entry of an award's language list: the language code and the award's name and
	/// description in that language.
	/// </summary>
	internal AwardLocalization(IJsonValue language, string awardID)
	{
		if (language == null)
		{
			throw new ArgumentNullException("language");
		}
		_code = language[LanguageKey].StringValue;
		if (string.IsNullOrEmpty(_code))
		{
			throw new FormatException(LanguageKey);
		}
		SetTexts(awardID, language[StringTable.Get(-1558464851)].StringValue, language[StringTable.Get(-1558464847)].StringValue, true);
	}

	private static string ReadAll(Stream content)
	{
		if (content == null)
		{
			throw new ArgumentNullException("content");
		}
		using (StreamReader reader = new StreamReader(content, Encoding.UTF8, true, 1024, true))
		{
			return reader.ReadToEnd();
		}
	}

	private void AddTexts(string prefix, IJsonValue value)
	{
		if (value.IsObject())
		{
			foreach (KeyValuePair<string, IJsonValue> entry in value.ObjectItems)
			{
				AddTexts(prefix == null ? entry.Key : prefix + "." + entry.Key, entry.Value);
			}
		}
		else if (prefix != null && !value.IsNull && !value.IsArray())
		{
			_texts[prefix] = value.StringValue;
		}
	}

	internal static string TitleKeyFor(string awardID)
	{
		return awardID + "." + StringTable.Get(-1558464851);
	}

	internal static string DescriptionKeyFor(string awardID)
	{
		return awardID + "." + StringTable.Get(-1558464847);
	}

	/// <summary>The language code.</summary>
	internal string GetLanguageId()
	{
		return _code;
	}

	/// <summary>True for the same code, or a regional variant of it ("en-US" for "en"), ignoring case.</summary>
	internal bool MatchesPrefix(string prefix)
	{
		if (string.IsNullOrEmpty(prefix))
		{
			return false;
		}
		return string.Equals(_code, prefix, StringComparison.OrdinalIgnoreCase) || _code.StartsWith(prefix + "-", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>The text for the key, or null when this language has none.</summary>
	internal string GetText(string template)
	{
		string text;
		if (template != null && _texts.TryGetValue(template, out text))
		{
			return text;
		}
		return null;
	}

	/// <summary>
	/// Sets an award's name and description. A null text is skipped; an existing text is replaced
	/// only when replace is set.
	/// </summary>
	internal void SetTexts(string awardID, string name, string description, bool replace)
	{
		if (string.IsNullOrEmpty(awardID))
		{
			return;
		}
		SetText(TitleKeyFor(awardID), name, replace);
		SetText(DescriptionKeyFor(awardID), description, replace);
	}

	/// <summary>Merges the other language's texts into this one, with the same replace rule.</summary>
	internal void MergeFrom(AwardLocalization other, bool replace)
	{
		if (other == null)
		{
			return;
		}
		foreach (KeyValuePair<string, string> entry in other._texts)
		{
			SetText(entry.Key, entry.Value, replace);
		}
	}

	private void SetText(string key, string text, bool replace)
	{
		if (text == null || (!replace && _texts.ContainsKey(key)))
		{
			return;
		}
		_texts[key] = text;
	}

	public override string ToString()
	{
		return _code;
	}
}
