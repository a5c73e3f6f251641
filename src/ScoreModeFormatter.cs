/*
 * Writes a score's mode to the builder, using the configuration's name for that mode when one
 * exists.
 */
#region Using directives

using System.Text;
using Pridavex.GarneMex.API.Model;

#endregion

internal sealed class ScoreModeFormatter : IScoreFormatter
{
    public ScoreModeFormatter()
    {
    }

    #region Public Methods

    public void Format(IScoreDefinitions config, Score score, StringBuilder builder)
    {
        // A null config and an unknown mode both fall back to appending the raw score.Mode.
        var modeOrNull = config != null ? config.GetModeOrNull(score.Mode) : null;
        if (modeOrNull == null)
        {
            builder.Append(score.Mode);
            return;
        }
        builder.Append(modeOrNull);
    }

    #endregion
}
