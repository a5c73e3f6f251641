/// <summary>
/// A piece of text handed to an ITextHolder.
/// </summary>
internal sealed class TextContent
{
	private readonly string _text;

	internal TextContent(string text)
	{
		_text = text;
	}

	internal string Text
	{
		get
		{
			return _text;
		}
	}

	public override string ToString()
	{
		return _text;
	}
}
