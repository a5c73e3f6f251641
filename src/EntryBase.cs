/// <summary>
/// Base of read entries, made with the context the entry was read in (may be null).
/// </summary>
internal abstract class EntryBase
{
	protected EntryBase(EntryContext context)
	{
	}
}
