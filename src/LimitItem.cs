using Pridavex.GarneMex.API.Model;

/// <summary>
/// Writes the name defined for the score's level, or the level number when none is defined (%l).
/// </summary>
internal sealed class LimitItem : IScoreFormatter
{
	public void Format(IScoreDefinitions definitions, Score score, System.Text.StringBuilder builder)
	{
		string level = (definitions != null) ? definitions.GetLevelOrNull(score.Level) : null;
		if (level == null)
		{
			builder.Append(score.Level);
			return;
		}
		builder.Append(level);
	}
}
