using System.Globalization;

/// <summary>
/// The hidden-string table. Each id stands for an underscore followed by its own number as invariant
/// text, which is also a valid XML name; nothing is decoded.
/// </summary>
internal static class StringTable
{
	public static string Get(int id)
	{
		return "_" + id.ToString(CultureInfo.InvariantCulture);
	}
}
