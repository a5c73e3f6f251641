/// <summary>
/// How a response body is handed on: as bytes, as decoded text, or as the open stream.
/// </summary>
internal enum BodyFormat
{
	Default = 0,
	Binary = 1,
	String = 2
}
