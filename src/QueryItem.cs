using Pridavex.GarneMex.API.Model;
using System.Globalization;

/// <summary>
/// Writes the score's minor result as a whole number with no group separators (%q).
/// </summary>
internal sealed class QueryItem : IScoreFormatter
{
	public void Format(IScoreDefinitions definitions, Score score, System.Text.StringBuilder builder)
	{
		builder.Append(score.MinorResult.ToString("F0", CultureInfo.InvariantCulture));
	}
}
