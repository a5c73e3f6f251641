using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Represents a game announcement made by a developing company.
    /// </summary>
    /// <seealso cref="NewsFeedList"/>
    public sealed class NewsFeedItem : Entity, IComparable<NewsFeedItem>
    {
        #region Initializers

        /// <summary>
        /// This makes an item with a null id and no fields set.
        /// </summary>
        internal NewsFeedItem()
            : base((string)null)
        {
        }

        internal NewsFeedItem(string id, string title, string description, string imageUrl, string imageMimeType, string linkUrl, DateTime date, bool isSticky)
            : base(id)
        {
            Title = title;
            Description = description;
            ImageURL = imageUrl;
            ImageMimeType = imageMimeType;
            LinkURL = linkUrl;
            Date = date;
            IsSticky = isSticky;
        }

        /// <summary>
        /// The base id is worked out before the null check runs, so the ternary stops a null
        /// copyFrom from throwing NullReferenceException first.
        /// </summary>
        internal NewsFeedItem(NewsFeedItem copyFrom, bool isRead)
          : base(copyFrom != null ? copyFrom.ID : null)
        {
            if (copyFrom == null)
            {
                throw new ArgumentNullException("copyFrom");
            }

            Title = copyFrom.Title;
            Description = copyFrom.Description;
            ImageURL = copyFrom.ImageURL;
            ImageMimeType = copyFrom.ImageMimeType;
            LinkURL = copyFrom.LinkURL;
            Date = copyFrom.Date;
            IsSticky = copyFrom.IsSticky;

            IsRead = isRead;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title of this <see cref ="NewsFeedItem"/>.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the text of this <see cref ="NewsFeedItem"/>.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the URL to an image of this <see cref ="NewsFeedItem"/>.
        /// </summary>
        public string ImageURL { get; private set; }

        /// <summary>
        /// Gets the MIME media type of the image of this <see cref ="NewsFeedItem"/>.
        /// </summary>
        public string ImageMimeType { get; private set; }

        /// <summary>
        /// Gets the URL of the website describing this <see cref ="NewsFeedItem"/>.
        /// </summary>
        public string LinkURL { get; private set; }

        /// <summary>
        /// Gets the date of this <see cref ="NewsFeedItem"/>.
        /// Used for sorting.
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// Gets a boolean value showing wether the item is considered as important or not.
        /// </summary>
        public bool IsSticky { get; private set; }

        /// <summary>
        /// Gets a boolean value showing wether the item has already been read.
        /// </summary>
        public bool IsRead { get; private set; }

        internal void SetRead(bool isRead)
        {
            IsRead = isRead;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Writes the item with its read flag, so a stored feed keeps what was read.
        /// </summary>
        internal override void SaveTo(IJsonWriter writer)
        {
            using (writer.BeginObject())
            {
                writer.WriteProperty("id", ID);
                writer.WriteProperty("title", Title);
                writer.WriteProperty("description", Description);
                writer.WriteProperty("image_url", ImageURL);
                writer.WriteProperty("image_mime_type", ImageMimeType);
                writer.WriteProperty("link_url", LinkURL);
                writer.WriteProperty("date", Date);
                writer.WriteProperty("is_sticky", IsSticky);
                writer.WriteProperty("is_read", IsRead);
            }
        }

        /// <summary>
        /// Reads what SaveTo writes; missing fields are left empty (false for the flags).
        /// </summary>
        internal override void LoadFrom(IJsonValue data)
        {
            Title = data["title"].StringValue;
            Description = data["description"].StringValue;
            ImageURL = data["image_url"].StringValue;
            ImageMimeType = data["image_mime_type"].StringValue;
            LinkURL = data["link_url"].StringValue;
            Date = data.Contains("date") ? data["date"].DateTimeValue : DateTime.MinValue;
            IsSticky = data.Contains("is_sticky") && data["is_sticky"].BooleanValue;
            IsRead = data.Contains("is_read") && data["is_read"].BooleanValue;
        }

        #endregion

        #region IComparable implementation

        /// <summary>
        /// Sorts <see cref="NewsFeedItem"/>s in descending order.
        /// </summary>
        /// <param name="other">The <see cref="NewsFeedItem"/> compared with the current one.</param>
        /// <returns>
        /// 0 if the current <see cref="Date"/> is the same as the <see cref="Date"/> passed into the method.
        /// 1 if the current <see cref="Date"/> is older than the <see cref="Date"/> passed into the method.
        /// -1 if the current <see cref="Date"/> is newer than the <see cref="Date"/> passed into the method.
        /// </returns>
        public int CompareTo(NewsFeedItem other)
        {
            // The arguments are swapped so newer dates sort first, and a null other counts as
            // smaller.
            return other != null ? DateTime.Compare(other.Date, Date) : 1;
        }

        public override string ToString()
        {
            return Title;
        }

        #endregion
    }
}
