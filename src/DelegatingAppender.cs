#region Using directives

using System;
using System.Text;
using Pridavex.GarneMex.API.Model;

#endregion

internal sealed class DelegatingAppender : IScoreFormatter
{
    /// <summary>
    /// Only Time and TimeSpan are accepted; any other token throws here rather than at format time.
    /// </summary>
    internal DelegatingAppender(FormatToken token)
    {
        if(token != FormatToken.Time && token != FormatToken.TimeSpan)
            throw new ArgumentOutOfRangeException("invalid token");

        _token = token;
    }

    readonly FormatToken _token;

    #region Public and Internal Methods

    /// <summary>
    /// Writes nothing when the configuration is null or has no formatter for this token.
    /// </summary>
    public void Format(IScoreDefinitions configuration, Score score, StringBuilder builder)
    {
        var formatter =configuration != null ? configuration.GetFormatter(_token) : null;
        if(formatter != null)
            formatter.Format(configuration, score, builder);
    }

    #endregion
}
