using System.Globalization;

/// <summary>
/// Parses whole numbers written in invariant form: an optional sign and digits, with surrounding
/// whitespace allowed, no group separators, no decimals.
/// </summary>
internal static class NumberParser
{
	internal static bool TryParse(string text, out long value)
	{
		return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}

	internal static bool TryParse(string text, out int value)
	{
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}
}
