/// <summary>
/// The seconds (%s) part of a result shown as time; see TimeFormatItem.
/// </summary>
internal sealed class ScalingItem : TimeFormatItem
{
	internal ScalingItem(bool leadingZero, bool verbose)
		: base(leadingZero, verbose)
	{
	}

	internal override long UnitLength
	{
		get
		{
			return 100;
		}
	}

	protected override long UnitsInNext
	{
		get
		{
			return 60;
		}
	}
}
