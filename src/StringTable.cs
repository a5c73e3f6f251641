using System.Globalization;

/// <summary>
/// The hidden-string table. Each id stands for its own number as invariant text; nothing is decoded.
/// </summary>
internal static class StringTable
{
	public static string Get(int id)
	{
		return id.ToString(CultureInfo.InvariantCulture);
	}
}
