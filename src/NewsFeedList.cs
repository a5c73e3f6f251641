using System.Collections.Generic;
using System.IO;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// The news feed of a game with its read flags. It keeps the ids of the items read in the game's
/// stored-record file (EncryptedFileStore.SaveRecord), which ConfigurationBuilder.ClearNewsStorage
/// clears.
/// </summary>
internal sealed class NewsFeedList : StoredRecord, IPersistentState
{
	private readonly List<string> readIds = new List<string>();

	private NewsFeedItem[] items = new NewsFeedItem[0];

	public NewsFeedItem[] GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// Takes the items of a newly loaded feed; those read before are copied with their read flag.
	/// </summary>
	public void SetItems(NewsFeedItem[] loaded)
	{
		this.items = System.Array.ConvertAll(loaded, item => this.readIds.Contains(item.ID) ? new NewsFeedItem(item, true) : item);
	}

	public void MarkAsRead(NewsFeedItem item)
	{
		item.SetRead(true);
		if (item.ID != null && !this.readIds.Contains(item.ID))
		{
			this.readIds.Add(item.ID);
		}
	}

	internal override void Write(TextWriter writer)
	{
		using (DocumentWriter json = new DocumentWriter(false))
		{
			using (json.BeginObject())
			using (json.BeginArray("read"))
			{
				foreach (string id in this.readIds)
				{
					json.WriteValue(id);
				}
			}
			writer.Write(json.ToString());
		}
	}

	void IPersistentState.UpdateFromPersistentStorage(IJsonValue value)
	{
		foreach (IJsonValue id in value["read"].ArrayItems)
		{
			this.readIds.Add(id.StringValue);
		}
	}
}
