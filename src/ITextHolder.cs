/// <summary>
/// GetText reads the text; SetText replaces it.
/// </summary>
internal interface ITextHolder {
	string GetText();
	void SetText(TextContent content);
}
