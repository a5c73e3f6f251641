/// <summary>
/// Where an entry was read: the owning document's name and the character position of the entry.
/// </summary>
internal sealed class EntryContext
{
	private readonly string mSource;
	private readonly int mPosition;

	public EntryContext(string source, int position)
	{
		mSource = source;
		mPosition = position;
	}

	public string GetSource()
	{
		return mSource;
	}

	public int GetPosition()
	{
		return mPosition;
	}
}
