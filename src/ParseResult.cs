/// <summary>
/// Outcome of one JsonText read helper; None means the read went through.
/// </summary>
internal enum ParseResult
{
	None,
	EOF,
	UnexpectedCharacterFound,
	InvalidEscapeSequence,
	UnicodeSequenceTooShort,
	UnicodeSequenceTooLong
}
