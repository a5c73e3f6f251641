/// <summary>
/// Base of read entries: keeps the context the entry was read in (may be null).
/// </summary>
internal abstract class EntryBase
{
	private readonly EntryContext mContext;

	protected EntryBase(EntryContext context)
	{
		mContext = context;
	}

	public EntryContext GetContext()
	{
		return mContext;
	}
}
