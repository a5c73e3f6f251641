using System.Globalization;

/// <summary>
/// Hexadecimal text to number, as used for \u escapes.
/// </summary>
internal static class HexConverter
{
	/// <summary>
	/// Accepts hex digits only (no sign, prefix or spaces), upper or lower case.
	/// </summary>
	public static bool TryParse(string text, out int value)
	{
		return int.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
	}
}
