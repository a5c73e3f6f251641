/// <summary>
/// Reads JSON text into a read-only value tree; the parsing itself is JsonText.Parse.
/// </summary>
internal sealed class JsonParser
{
	/// <summary>Text that is not one JSON value throws FormatException; null throws ArgumentNullException.</summary>
	public IJsonValue Read(string content)
	{
		return JsonText.Parse(content);
	}
}
