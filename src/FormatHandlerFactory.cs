/*
 * Turns a score or result-time pattern into one composite formatter. Build splits the pattern on
 * '%', maps each directive letter to an item through AddScoreFormatter or AddTimeFormatter, and
 * keeps any text after the letter as a literal item. Time patterns are wrapped in Prefix and
 * Suffix symbols, and afterwards the time items with the largest unit length are flagged.
 * FormatterList then runs the items in order, each appending to the same StringBuilder.
 */
using System;
using System.Collections.Generic;

internal static partial class FormatHandlerFactory
{
	/// <summary>
	/// Builds the formatter for a result time pattern (%h %m %s %q, each optionally as %0h ...), written
	/// between the Prefix and Suffix texts. verbose asks for the verbose form (every part two digits).
	/// </summary>
	internal static IScoreFormatter CreateTimeFormatter(string text, IScoreDefinitions definitions, bool verbose)
	{
		return Build(text, definitions, verbose, true);
	}

	/// <summary>
	/// Builds the formatter for a score pattern (%r %R %q %Q %l %L %m %M %S %t %T).
	/// </summary>
	internal static IScoreFormatter CreateScoreFormatter(string text, IScoreDefinitions definitions)
	{
		return Build(text, definitions, false, false);
	}

	/// <summary>
	/// A pattern is literal text with directives: '%' followed by a letter, the rest of the text up to the
	/// next '%' being literal again. "%%" writes one '%'.
	/// </summary>
	private static IScoreFormatter Build(string text, IScoreDefinitions definitions, bool verbose, bool time)
	{
		List<IScoreFormatter> formatters = new List<IScoreFormatter>();
		// Time patterns start with the Prefix symbol, ahead of any literal text in the pattern.
		if (time)
		{
			formatters.Add(new SymbolAppender(FormatToken.Prefix));
		}
		if (!string.IsNullOrEmpty(text))
		{
			// Example: "a%%b" splits into "a", "", "b". The empty part comes from "%%", so "%" is
			// added and "b" is taken whole as literal, giving "a%b". A lone trailing '%' also
			// leaves an empty last part and writes '%'.
			string[] parts = text.Split('%');
			AddLiteral(parts[0], 0, formatters);
			for (int i = 1; i < parts.Length; i++)
			{
				if (parts[i].Length == 0)
				{
					formatters.Add(new UnknownFormatItem("%"));
					if (i + 1 < parts.Length)
					{
						// The part after "%%" has no directive letter of its own, so it is added
						// entirely as literal text and the loop skips past it.
						i++;
						AddLiteral(parts[i], 0, formatters);
					}
					continue;
				}
				if (time)
				{
					AddTimeFormatter(parts[i], definitions, verbose, formatters);
				}
				else
				{
					AddScoreFormatter(parts[i], definitions, verbose, formatters);
				}
			}
		}
		if (time)
		{
			formatters.Add(new SymbolAppender(FormatToken.Suffix));
			// Every item whose UnitLength equals the greatest is flagged, so tied items are all
			// marked. With no TimeFormatItem, largest stays null and the second loop never reads
			// it.
			TimeFormatItem largest = null;
			foreach (IScoreFormatter formatter in formatters)
			{
				TimeFormatItem item = formatter as TimeFormatItem;
				if (item != null && (largest == null || item.UnitLength > largest.UnitLength))
				{
					largest = item;
				}
			}
			foreach (IScoreFormatter formatter in formatters)
			{
				TimeFormatItem item = formatter as TimeFormatItem;
				if (item != null && item.UnitLength == largest.UnitLength)
				{
					item.IsLargest = true;
				}
			}
		}
		return new FormatterList(formatters);
	}

	/// <summary>
	/// Adds the rest of text from index on as literal text.
	/// </summary>
	private static void AddLiteral(string text, int index, IList<IScoreFormatter> formatters)
	{
		// Null text, or an index at or past the end, adds nothing, so a bare directive such as
		// "%r" yields no empty literal.
		if (text != null && index < text.Length)
		{
			formatters.Add(new UnknownFormatItem(text.Substring(index)));
		}
	}

	private sealed class FormatterList : IScoreFormatter
	{
		private readonly IScoreFormatter[] _formatters;

		internal FormatterList(IList<IScoreFormatter> formatters)
		{
			// The items are copied into an array, so later changes to the builder's list do not
			// reach this formatter.
			_formatters = new IScoreFormatter[formatters.Count];
			formatters.CopyTo(_formatters, 0);
		}

		public void Format(IScoreDefinitions definitions, Pridavex.GarneMex.API.Model.Score score, System.Text.StringBuilder builder)
		{
			foreach (IScoreFormatter formatter in _formatters)
			{
				formatter.Format(definitions, score, builder);
			}
		}
	}

	private static void AddScoreFormatter(string text, IScoreDefinitions definitions, bool verbose, IList<IScoreFormatter> formatters)
	{
		// text is never empty here because Build handles empty parts itself. Score directives do
		// not read the definitions or verbose arguments.
		switch (text[0])
		{
			case 'r':
				formatters.Add(new ResultAppender());
				break;
			case 'R':
				formatters.Add(new SymbolAppender(FormatToken.Result));
				break;
			case 'q':
				formatters.Add(new QueryItem());
				break;
			case 'Q':
				formatters.Add(new SymbolAppender(FormatToken.Query));
				break;
			case 'l':
				formatters.Add(new LimitItem());
				break;
			case 'L':
				formatters.Add(new SymbolAppender(FormatToken.Limit));
				break;
			case 'm':
				formatters.Add(new ScoreModeFormatter());
				break;
			case 'M':
				formatters.Add(new SymbolAppender(FormatToken.Mode));
				break;
			case 'S':
				formatters.Add(new SymbolAppender(FormatToken.Score));
				break;
			case 't':
				formatters.Add(new DelegatingAppender(FormatToken.Time));
				break;
			case 'T':
				formatters.Add(new DelegatingAppender(FormatToken.TimeSpan));
				break;
			// An unknown letter is logged, and the whole part is kept as literal text, letter
			// included but without its '%'. For example, "%x:" writes "x:".
			default:
				Log.WriteInfo(string.Concat(StringTable.Get(-1558451081), text[0], StringTable.Get(-1558474533)));
				formatters.Add(new UnknownFormatItem(text));
				return;
		}
		AddLiteral(text, 1, formatters);
	}

	private static void AddTimeFormatter(string text, IScoreDefinitions definitions, bool verbose, IList<IScoreFormatter> formatters)
	{
		int index = 0;
		char current = text[index];
		bool leadingZero = false;
		// A leading '0' asks for zero padding. "%0" with no letter after it is logged and adds
		// nothing, not even the text.
		if (current == '0')
		{
			leadingZero = true;
			if (text.Length == 1)
			{
				Log.WriteInfo(StringTable.Get(-1558451122));
				return;
			}
			index++;
			current = text[index];
		}

		switch (current)
		{
			case 'h':
				formatters.Add(new HexItem(leadingZero, verbose));
				break;
			case 'm':
				formatters.Add(new MemberItem(leadingZero, verbose));
				break;
			case 's':
				formatters.Add(new ScalingItem(leadingZero, verbose));
				break;
			case 'q':
				formatters.Add(new QueryCountItem(leadingZero, verbose));
				break;
			default:
				Log.WriteInfo(string.Concat(StringTable.Get(-1558451012), current, StringTable.Get(-1558474533)));
				formatters.Add(new UnknownFormatItem(text));
				return;
		}
		// The literal rest starts after the letter, one place further on when a '0' came first.
		// For example, "%0m:" gives the 'm' item with leadingZero set, then ":".
		AddLiteral(text, index + 1, formatters);
	}
}
