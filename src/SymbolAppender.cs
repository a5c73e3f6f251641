using Pridavex.GarneMex.API.Model;
using System;

/// <summary>
/// Appends the display symbol for one fixed format token, looked up per call from the score
/// definitions.
/// </summary>
internal sealed class SymbolAppender : IScoreFormatter
{
	private readonly FormatToken _type;
	internal SymbolAppender(FormatToken type)
	{
		// Only the tokens that FormatHandlerFactory appends as text have symbols; any other token fails
		// here rather than at format time.
		if (type != FormatToken.Result && type != FormatToken.Query && type != FormatToken.Limit && type != FormatToken.Mode && type != FormatToken.Score && type != FormatToken.Prefix && type != FormatToken.Suffix)
		{
			throw new ArgumentOutOfRangeException("type");
		}
		this._type = type;
	}
	public void Format(IScoreDefinitions definitions, Score score, System.Text.StringBuilder stringBuilder)
	{
		// Null definitions, or a token with no symbol, append nothing instead of failing.
		string symbol = (definitions != null) ? definitions.GetSymbol(this._type) : null;
		if (symbol != null)
		{
			stringBuilder.Append(symbol);
		}
	}
}
