/// <summary>
/// The hundredths of a second (%q) part of a result shown as time; see TimeFormatItem.
/// </summary>
internal sealed class QueryCountItem : TimeFormatItem
{
	internal QueryCountItem(bool leadingZero, bool verbose)
		: base(leadingZero, verbose)
	{
	}

	internal override long UnitLength
	{
		get
		{
			return 1;
		}
	}

	protected override long UnitsInNext
	{
		get
		{
			return 100;
		}
	}
}
