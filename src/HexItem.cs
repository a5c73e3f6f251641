/// <summary>
/// The hours (%h) part of a result shown as time; see TimeFormatItem.
/// </summary>
internal sealed class HexItem : TimeFormatItem
{
	internal HexItem(bool leadingZero, bool verbose)
		: base(leadingZero, verbose)
	{
	}

	internal override long UnitLength
	{
		get
		{
			return 360000;
		}
	}

	protected override long UnitsInNext
	{
		get
		{
			return 100000000;
		}
	}
}
