/*
 * Keeps a table of score-format settings that is filled with built-in defaults for each token and
 * then overwritten by entries parsed from a string or a stream. Formatting a score maps the public
 * ScoreFormat to a FormatToken and then to that token's setting key. A formatter is built from the
 * setting text, cached per token, and writes into a StringBuilder. It calls back into this object
 * for symbols, mode names and level names. Level names sit under keys made of the level number,
 * mode names under a fixed prefix plus the mode number, and both name lists are built on first
 * read and then kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Pridavex.GarneMex.API.Model
{
	public sealed class ScoreFormatter : IScoreDefinitions
	{
		/// <summary>
		/// Built once per process, shared by all instances, and holds one entry per public static
		/// member of ScoreFormat, which for an enum means one per value.
		/// </summary>
		private readonly static ScoreFormat[] _availableFormats = CreateAvailableFormats();

		private readonly FormatSettings _settings;

		/// <summary>
		/// A mode count of -1, as the parameterless constructor passes, yields an empty
		/// AvailableModes list.
		/// </summary>
		private readonly int _modeCount;

		private Dictionary<FormatToken, IScoreFormatter> _formatters;

		private string[] _availableModes;

		private string[] _availableLevels;

		public int Count
		{
			get
			{
				return _settings.Count;
			}
		}

		public string[] AvailableModes
		{
			get
			{
				if (_availableModes == null)
				{
					// A negative count gives a zero-length array and the loop does not run, e.g.
					// _modeCount -1 returns an empty array.
					_availableModes = new string[(_modeCount >= 0) ? _modeCount : 0];
					for (int i = 0; i < _modeCount; i++)
					{
						string mode = GetMode(i, null);
						// A mode with no name entry is listed by its index text instead, e.g. mode
						// 2 with no entry becomes "2".
						_availableModes[i] = ((mode != null) ? mode : i.ToString());
					}
				}
				return _availableModes;
			}
		}

		public string[] AvailableLevels
		{
			get
			{
				if (_availableLevels != null)
				{
					return _availableLevels;
				}
				List<string> list = new List<string>();
				int num = 0;
				// Scans level numbers upward from 0, skipping gaps, and stops at the first missing
				// level above 10. Example: levels 0–3 and 15 are set; 4 to 10 are skipped, 11 is
				// missing with num > 10, so the result holds levels 0–3 and 15 is never reached.
				while (true)
				{
					string level = GetLevel(num, null);
					if (string.IsNullOrEmpty(level) && num > 10)
					{
						break;
					}
					if (!string.IsNullOrEmpty(level))
					{
						list.Add(level);
					}
					num++;
				}
				return _availableLevels = list.ToArray();
			}
		}

		public ScoreFormat[] AvailableFormats
		{
			get
			{
				return _availableFormats;
			}
		}

		internal ScoreFormatter()
			: this((string)null, -1)
		{
		}

		internal ScoreFormatter(string content, int modeCount)
		{
			_modeCount = modeCount;
			_settings = new FormatSettings();
			// Defaults go in before parsing so parsed entries replace them key by key, while keys
			// the content leaves out keep their defaults.
			LoadDefaults();
			if (!string.IsNullOrEmpty(content))
			{
				MergeSettings(FormatSettings.Parse(content));
			}
		}

		internal ScoreFormatter(Stream stream, int modeCount)
		{
			_modeCount = modeCount;
			_settings = new FormatSettings();
			LoadDefaults();
			// Reading Length needs a stream that supports it; an empty stream leaves only the
			// defaults in place.
			if (stream != null && stream.Length > 0)
			{
				// Disposing the StreamReader also disposes the stream passed in, so the caller
				// cannot reuse it afterwards.
				using (TextReader reader = new StreamReader(stream))
				{
					MergeSettings(FormatSettings.Parse(reader));
				}
			}
		}

		private void MergeSettings(FormatSettings settings)
		{
			// A null or empty parse result leaves the defaults untouched.
			if (settings != null && settings.Count > 0)
			{
				foreach (KeyValuePair<string, string> entry in settings)
				{
					_settings.Set(entry.Key, entry.Value);
				}
			}
		}

		private void LoadDefaults()
		{
			// Clearing first makes the table hold only defaults before any merge.
			_settings.Clear();
			SetDefault(FormatToken.Default, StringTable.Get(-1558469833));
			SetDefault(FormatToken.Score, StringTable.Get(-1558469885));
			SetDefault(FormatToken.ScoreOnly, StringTable.Get(-1558469872));
			SetDefault(FormatToken.LevelOnly, StringTable.Get(-1558469785));
			SetDefault(FormatToken.ModeOnly, StringTable.Get(-1558468071));
			SetDefault(FormatToken.LevelAndMode, StringTable.Get(-1558469785));
			SetDefault(FormatToken.ScoreAndLevel, StringTable.Get(-1558469833));
			SetDefault(FormatToken.NoMode, StringTable.Get(-1558469781));
			SetDefault(FormatToken.NoLevel, StringTable.Get(-1558469761));
			SetDefault(FormatToken.Prefix, string.Empty);
			SetDefault(FormatToken.Suffix, string.Empty);
			SetDefault(FormatToken.Tally, StringTable.Get(-1558469822));
			SetDefault(FormatToken.Number, StringTable.Get(-1558469816));
		}

		private void SetDefault(FormatToken token, string value)
		{
			_settings.Set(GetTokenKey(token), value);
		}

		/// <summary>
		/// Parses each public static member name of the enum back to its value. The array follows
		/// the order in which reflection returns the members.
		/// </summary>
		private static ScoreFormat[] CreateAvailableFormats()
		{
			MemberInfo[] members = typeof(ScoreFormat).GetMembers(BindingFlags.Static | BindingFlags.Public);
			ScoreFormat[] array = new ScoreFormat[members.Length];
			for (int i = 0; i < members.Length; i++)
			{
				array[i] = (ScoreFormat)Enum.Parse(typeof(ScoreFormat), members[i].Name, false);
			}
			return array;
		}

		/// <summary>
		/// Score and ScoreVerbose map to the same key, so both read the same setting text; any
		/// token not listed throws ArgumentOutOfRangeException.
		/// </summary>
		private static string GetTokenKey(FormatToken token)
		{
			switch (token)
			{
			case FormatToken.Default:
				return StringTable.Get(-1558469800);
			case FormatToken.LevelAndMode:
				return StringTable.Get(-1558469708);
			case FormatToken.LevelOnly:
				return StringTable.Get(-1558469747);
			case FormatToken.ModeOnly:
				return StringTable.Get(-1558469657);
			case FormatToken.ScoreAndLevel:
				return StringTable.Get(-1558469648);
			case FormatToken.ScoreOnly:
				return StringTable.Get(-1558469673);
			case FormatToken.Score:
			case FormatToken.ScoreVerbose:
				return StringTable.Get(-1558470621);
			case FormatToken.Number:
				return StringTable.Get(-1558470650);
			case FormatToken.NoMode:
				return StringTable.Get(-1558470647);
			case FormatToken.NoLevel:
				return StringTable.Get(-1558470553);
			case FormatToken.Prefix:
				return StringTable.Get(-1558470540);
			case FormatToken.Suffix:
				return StringTable.Get(-1558470589);
			case FormatToken.Tally:
				return StringTable.Get(-1558470565);
			default:
				throw new ArgumentOutOfRangeException(StringTable.Get(-1558470485));
			}
		}

		/// <summary>
		/// Only these six formats map to tokens; any other ScoreFormat value throws before a
		/// setting is read.
		/// </summary>
		private static FormatToken GetFormatToken(ScoreFormat format)
		{
			switch (format)
			{
			case ScoreFormat.Default:
				return FormatToken.Default;
			case ScoreFormat.ScoreOnly:
				return FormatToken.ScoreOnly;
			case ScoreFormat.LevelAndMode:
				return FormatToken.LevelAndMode;
			case ScoreFormat.LevelOnly:
				return FormatToken.LevelOnly;
			case ScoreFormat.ModeOnly:
				return FormatToken.ModeOnly;
			case ScoreFormat.ScoreAndLevel:
				return FormatToken.ScoreAndLevel;
			default:
				throw new ArgumentOutOfRangeException(StringTable.Get(-1558470485));
			}
		}

		public string GetLevel(int level, string defaultValue)
		{
			string result;
			// Level keys are just the number as text, e.g. level 3 is looked up under "3".
			if (TryGetSetting(level.ToString(), out result))
			{
				return result;
			}
			return defaultValue;
		}

		public string GetLevel(int level)
		{
			return GetLevel(level, null);
		}

		public string GetMode(int mode, string defaultValue)
		{
			string result;
			// Mode keys join a fixed prefix with the mode number, so they stay apart from the
			// plain-number level keys.
			if (TryGetSetting(StringTable.Get(-1558470468) + mode, out result))
			{
				return result;
			}
			return defaultValue;
		}

		public string GetMode(int mode)
		{
			return GetMode(mode, null);
		}

		internal bool HasSetting(string key)
		{
			return _settings.ContainsKey(key);
		}

		internal bool TryGetSetting(string key, out string value)
		{
			return _settings.TryGetValue(key, out value);
		}

		internal string GetSetting(string key)
		{
			return _settings.Get(key);
		}

		internal string SerializeSettings()
		{
			return _settings.ToString();
		}

		public string Format(Score score)
		{
			return Format(score, ScoreFormat.Default);
		}

		public string Format(Score score, ScoreFormat format)
		{
			if (score == null)
			{
				throw new ArgumentNullException(StringTable.Get(-1558465794));
			}
			StringBuilder stringBuilder = new StringBuilder();
			// The formatter is built once per token and then cached, so later changes to the
			// settings do not reach an already cached formatter.
			IScoreFormatter formatter = GetFormatter(format);
			// Passing this lets the formatter call back GetSymbol, GetModeOrNull and
			// GetLevelOrNull while it writes.
			formatter.Format(this, score, stringBuilder);
			return stringBuilder.ToString();
		}

		private string GetFormatSetting(ScoreFormat format)
		{
			return _settings.Get(GetTokenKey(GetFormatToken(format)));
		}

		internal string GetTokenSetting(FormatToken token)
		{
			return _settings.Get(GetTokenKey(token));
		}

		private IScoreFormatter GetFormatter(ScoreFormat format)
		{
			// The cast is needed because GetFormatter(FormatToken) is implemented explicitly and
			// is only reachable through the interface.
			return ((IScoreDefinitions)this).GetFormatter(GetFormatToken(format));
		}

		IScoreFormatter IScoreDefinitions.GetFormatter(FormatToken token)
		{
			string key = GetTokenKey(token);
			IScoreFormatter value;
			// Cached formatters are keyed by token, not by setting key, so Score and ScoreVerbose,
			// which share a key, each keep their own formatter.
			if (_formatters != null && _formatters.TryGetValue(token, out value))
			{
				return value;
			}
			switch (token)
			{
			case FormatToken.Score:
				// Score and ScoreVerbose both build a time formatter from the same text and differ
				// only in the final flag; every other token gets a score formatter.
				value = FormatHandlerFactory.CreateTimeFormatter(_settings.Get(key), this, false);
				break;
			case FormatToken.ScoreVerbose:
				value = FormatHandlerFactory.CreateTimeFormatter(_settings.Get(key), this, true);
				break;
			default:
				value = FormatHandlerFactory.CreateScoreFormatter(_settings.Get(key), this);
				break;
			}
			if (_formatters == null)
			{
				_formatters = new Dictionary<FormatToken, IScoreFormatter>();
			}
			if (_formatters.ContainsKey(token))
			{
				_formatters[token] = value;
			}
			else
			{
				_formatters.Add(token, value);
			}
			return value;
		}

		/// <summary>
		/// A token's symbol is simply its setting text.
		/// </summary>
		string IScoreDefinitions.GetSymbol(FormatToken token)
		{
			return GetTokenSetting(token);
		}

		string IScoreDefinitions.GetModeOrNull(int mode)
		{
			return GetMode(mode, null);
		}

		string IScoreDefinitions.GetLevelOrNull(int level)
		{
			return GetLevel(level, null);
		}
	}
}
