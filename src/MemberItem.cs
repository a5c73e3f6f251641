/// <summary>
/// The minutes (%m) part of a result shown as time; see TimeFormatItem.
/// </summary>
internal sealed class MemberItem : TimeFormatItem
{
	internal MemberItem(bool leadingZero, bool verbose)
		: base(leadingZero, verbose)
	{
	}

	internal override long UnitLength
	{
		get
		{
			return 6000;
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
