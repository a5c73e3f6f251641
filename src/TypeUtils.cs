/*
 * Parses document text with the invariant culture, so "1.5" reads the same on every machine; a
 * failed parse returns false and sets value to zero.
 */
using System.Globalization;

/// <summary>
/// Culture-independent number parsing for document text.
/// </summary>
internal static class TypeUtils
{
	public static bool TryParseInt32(string text, out int value)
	{
		return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
	}

	public static bool TryParseDouble(string text, NumberStyles style, out double value)
	{
		return double.TryParse(text, style, CultureInfo.InvariantCulture, out value);
	}
}
