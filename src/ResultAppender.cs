/*
 * Appends the score result with no decimal places, formatted with the invariant culture.
 */
using Pridavex.GarneMex.API.Model;
using System.Globalization;

internal sealed class ResultAppender : IScoreFormatter
{
	public void Format(IScoreDefinitions definitions, Score score, System.Text.StringBuilder stringBuilder)
	{
		stringBuilder.Append(score.Result.ToString("F0", CultureInfo.InvariantCulture));
	}
}
