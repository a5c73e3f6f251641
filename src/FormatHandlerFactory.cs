using System;
using System.Collections.Generic;

internal static partial class FormatHandlerFactory
{
	/// <summary>
	/// text must be non-empty, and its first character picks the formatter. Lower-case letters add
	/// a value item and upper-case ones a symbol for the same token, as with 'q' and 'Q'.
	/// </summary>
	private static void AddScoreFormatter(string text, IScoreDefinitions definitions, bool option, IList<IScoreFormatter> formatters)
	{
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
			// An unknown character turns all of text into one UnknownFormatItem and stops parsing.
			default:
				Log.WriteInfo(string.Concat(StringTable.Get(-1558451081), text[0], StringTable.Get(-1558474533)));
				formatters.Add(new UnknownFormatItem(text));
				return;
		}
		AddFormatters(text, 1, formatters);
	}

	private static void AddTimeFormatter(string text, IScoreDefinitions definitions, bool option, IList<IScoreFormatter> formatters)
	{
		int index = 0;
		char current = text[index];
		bool leadingZero = false;
		// An optional '0' prefix requests a leading zero. "0m" adds MemberItem with leadingZero
		// true and resumes at index 2, while "0" alone adds nothing.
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
				formatters.Add(new HexItem(leadingZero, option));
				break;
			case 'm':
				formatters.Add(new MemberItem(leadingZero, option));
				break;
			case 's':
				formatters.Add(new ScalingItem(leadingZero, option));
				break;
			case 'q':
				formatters.Add(new QueryCountItem(leadingZero, option));
				break;
			default:
				Log.WriteInfo(string.Concat(StringTable.Get(-1558451012), text[0], StringTable.Get(-1558474533)));
				formatters.Add(new UnknownFormatItem(text));
				return;
		}
		AddFormatters(text, index + 1, formatters);
	}
}
