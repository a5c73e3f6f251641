/// <summary>
/// Lookups for score formatting: mode and level strings, and formatters and symbols per
/// FormatToken.
/// </summary>
internal interface IScoreDefinitions
{
	string GetModeOrNull(int mode);
	string GetLevelOrNull(int level);
	IScoreFormatter GetFormatter(FormatToken token);
	string GetSymbol(FormatToken token);
}
