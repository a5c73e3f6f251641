/// <summary>
/// A piece of text handed to an ITextHolder.
/// </summary>
internal sealed class TextContent
{
}
