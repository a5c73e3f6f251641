using System;

namespace Pridavex.GarneMex.API.Model
{
  /// <summary>
  /// Represents a list of game item.
  /// </summary>
  public sealed class GameItemList : IPersistentState, IJsonSerializable
  {
    #region Initializers

    /// <summary>
    /// Items starts as an empty array, never null, so lookups and the length arithmetic in AddItem
    /// work before anything is loaded.
    /// </summary>
    internal GameItemList(GameDescriptor owner)
    {
      Owner = owner;
      Items = new GameItem[0];
    }

    #endregion

    #region Properties

    GameDescriptor Owner { get; set; }

    /// <summary>
    /// Gets a vector of all items in the list.
    /// </summary>
    public GameItem[] Items { get; private set; }

    /// <summary>
    /// The array is replaced as a whole and never edited in place, so an array a caller got from
    /// Items earlier is not changed by later adds or clears.
    /// </summary>
    void SetItems(GameItem[] items)
    {
      Items = items;
    }

    /// <summary>
    /// Gets the first item identified by the given id.
    /// </summary>
    /// <param name="id">The unique identifier of the item, like <see cref="Coins_9_99"/></param>
    public GameItem this[string id]
    {
      get { return GetItem(id); }
    }

    /// <summary>
    /// Adds a game item by a given <see cref="GameItem"/> with a given local path to the list.
    /// </summary>
    /// <param name="item">The game item to add.</param>
    /// <param name="localPath">The local path on the device in which the game item's content is stored.</param>
    /// <returns>The added game item, which is a copy of the passed <see cref="item"/> instance.</returns>
    public GameItem AddItem(GameItem item, string localPath)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }

      // Consumable coin packs are rejected here, so this list only ever holds items of the other
      // kinds.
      if (item.Kind == GameItemKind.ConsumableCoinPack)
      {
        throw new ArgumentOutOfRangeException("item", "invalid game item");
      }

      if (string.IsNullOrEmpty(localPath))
      {
        throw new ArgumentNullException("localPath");
      }

      GameItem result;
      GameItem[] items;

      // Ids are matched with HasIdenticalID, and only the first match is replaced, so a duplicate
      // id never adds a second entry.
      var itemIndex = GetItemIndex(item.ID);
      if (itemIndex < 0)
      {
        // item is not in list, add it as new game item
        items = new GameItem[Items.Length + 1];
        Array.Copy(Items, items, Items.Length);

        // The stored item is a new GameItem built from the passed one, so later changes to the
        // caller's instance do not reach the list.
        result = new GameItem(item, null, null, localPath);
        items[Items.Length] = result;
      }
      else
      {
        // overwrite the item that exist in list, and keep it's content and url if item's content and url are null
        items = new GameItem[Items.Length];
        Array.Copy(Items, items, Items.Length);

        // The new GameItem is built on the stored entry, not on the passed item, so its other data
        // stays as it was. Content, URL and local path come from the call.
        result = new GameItem(items[itemIndex], item.Content, item.DownloadURL, localPath);
        items[itemIndex] = result;
      }

      // The list is swapped in before Persist, so the file store writes the updated items. If
      // Persist throws, the in-memory list has already changed.
      SetItems(items);
      Persist();

      return result;
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="GameItemList"/> contains a game item with a given <see cref="id"/>.
    /// </summary>
    /// <param name="id">The game item's id.</param>
    /// <returns>true, if game item is found; otherwise, false.</returns>
    public bool Contains(string id)
    {
      // This depends on GetItem returning null when no item matches.
      return GetItem(id) != null;
    }

    /// <summary>
    /// Gets first game item with a given <see cref="id"/>.
    /// </summary>
    /// <param name="id">The game item's id.</param>
    /// <returns>The game item that is found for a given <see cref="id"/>; otherwise, null.</returns>
    public GameItem GetItem(string id)
    {
      foreach (var item in Items)
      {
        if (item.HasIdenticalID(id))
        {
          return item;
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the index of the first game <see cref="GameItem"/> in the <see cref="GameItemList"/>.
    /// </summary>
    /// <param name="id">The unique identifier of the item.</param>
    /// <returns>The index of the first game item in the list, if the game item is found; otherwise, -1.</returns>
    public int GetItemIndex(string id)
    {
      for (var i = 0; i < Items.Length; ++i)
      {
        if (Items[i].HasIdenticalID(id))
        {
          return i;
        }
      }

      return -1;
    }

    /// <summary>
    /// Removes all items from the <see cref="GameItemList"/>.
    /// </summary>
    public void Clear()
    {
      SetItems(new GameItem[0]);
      Persist();
    }

    #endregion

    #region IPersistentState implementation

    internal void Persist()
    {
      // Every AddItem and Clear writes the whole list to the file store right away, not in
      // batches.
      EncryptedFileStore.SaveGameItems(this, Owner);
    }

    void IJsonSerializable.Serialize(IJsonWriter writer)
    {
      using (writer.BeginObject())
      {
        // The write time is taken from DateTime.Now in local time, and it is written again on
        // every save.
        writer.WriteProperty(Keys.LastUpdate, DateTime.Now);

        using (writer.BeginArray(Keys.Items))
        {
          foreach (var i in Items)
          {
            i.SaveAll(writer);
          }
        }
      }
    }

    /// <summary>
    /// Loading replaces the in-memory list and never calls Persist. A null storage value, or one
    /// without the items key, leaves an empty list.
    /// </summary>
    void IPersistentState.UpdateFromPersistentStorage(IJsonValue parentLocalStorage)
    {
      if (parentLocalStorage != null && parentLocalStorage.Contains(Keys.Items))
      {
        var local = parentLocalStorage[Keys.Items];

        var list = new GameItem[local.Length];
        var index = 0;
        foreach (var item in local.ArrayItems)
        {
          // Owner is cast to Game here, so loading throws InvalidCastException if the owner is a
          // different GameDescriptor.
          list[index++] = GameItem.Create((Game)Owner, item);
        }

        SetItems(list);
      }
      else
      {
        SetItems(new GameItem[0]);
      }
    }

    #endregion
  }
}
