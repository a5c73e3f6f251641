using Pridavex.GarneMex.API.Model;

/// <summary>
/// Appends a fixed piece of pattern text as it stands: the literal text between directives, and a
/// directive whose letter is not known.
/// </summary>
internal sealed class UnknownFormatItem : IScoreFormatter
{
	private readonly string _text;

	internal UnknownFormatItem(string text)
	{
		_text = text;
	}

	public void Format(IScoreDefinitions definitions, Score score, System.Text.StringBuilder builder)
	{
		if (_text != null)
		{
			builder.Append(_text);
		}
	}
}
