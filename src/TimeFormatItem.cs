using System;
using System.Globalization;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// One part of a result shown as time: the score's result is taken as seconds. The largest unit in
/// a pattern shows the whole amount in that unit, the others the rest left over by the next larger
/// unit; so "%m:%0s" shows 3725 seconds as "62:05" and "%h:%0m:%0s" as "1:02:05".
/// With leadingZero, or in the verbose form (ScoreVerbose, %T), the part is written with at least
/// two digits.
/// </summary>
internal abstract class TimeFormatItem : IScoreFormatter
{
	private readonly bool _leadingZero;

	protected TimeFormatItem(bool leadingZero, bool verbose)
	{
		_leadingZero = leadingZero || verbose;
	}

	/// <summary>Length of this unit in hundredths of a second.</summary>
	internal abstract long UnitLength { get; }

	/// <summary>How many of this unit make the next larger one.</summary>
	protected abstract long UnitsInNext { get; }

	/// <summary>Set by the pattern builder on the part with the largest unit.</summary>
	internal bool IsLargest { get; set; }

	public void Format(IScoreDefinitions definitions, Score score, System.Text.StringBuilder builder)
	{
		double seconds = score.Result;
		long hundredths = (long)Math.Floor(Math.Abs(seconds) * 100.0 + 0.5);
		long value = hundredths / UnitLength;
		if (!IsLargest)
		{
			value %= UnitsInNext;
		}
		if (seconds < 0 && IsLargest)
		{
			builder.Append('-');
		}
		builder.Append(value.ToString(_leadingZero ? "00" : "0", CultureInfo.InvariantCulture));
	}
}
