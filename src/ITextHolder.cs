/// <summary>
/// Getter and setter share the name Text, distinguished only by parameters.
/// </summary>
internal interface ITextHolder {
	string GetText();
	void SetText(TextContent content);
}
