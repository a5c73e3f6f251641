/// <summary>
/// A stored list that reports how many entries it holds (EncryptedFileStore.SaveCountedRecord):
/// the list of failed scores converts to it.
/// </summary>
internal sealed class CountedRecord : IJsonSerializable
{
	private readonly ScoreList list;

	private CountedRecord(ScoreList list)
	{
		this.list = list;
	}

	public static implicit operator CountedRecord(ScoreList list)
	{
		return list == null ? null : new CountedRecord(list);
	}

	internal int GetCount()
	{
		return this.list.GetCount();
	}

	void IJsonSerializable.Serialize(IJsonWriter writer)
	{
		((IJsonSerializable)this.list).Serialize(writer);
	}
}
