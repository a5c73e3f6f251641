using System;
using System.Collections.Generic;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Represents an item that is available within a <see cref="Game"/> and can be bought, sold
    /// or downloaded from within the game directly.
    /// </summary>
    public class GameItem : Entity
    {
        /// <summary>
        /// The key that is used for <see cref="GameItem.ImageURL"/> if there is only one image for
        /// a game item.
        /// </summary>
        public const string DefaultImageKey = "default";

        private static readonly IEnumerable<string> emptyStringEnumerable = new string[0];

        // Using string lookups here because:
        //  - it is the most flexible way
        //  - we offer similar functionality not typed with enums from http-requests
        //  - it is not performance crucial at all, no relevance for games
        private Dictionary<string, string> imageURLs = null;

        /// <summary>
        /// Gets the <see cref="Game"/> this item is available in.
        /// </summary>
        public Game Game { get; private set; }

        /// <summary>
        /// Gets the product-id which represents this item on the AppStore.
        /// </summary>
        public string ProductID { get; private set; }

        /// <summary>
        /// Gets the name of this item.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the <see cref="GameItemKind"/> of this item.
        /// </summary>
        public GameItemKind Kind { get; private set; }

        /// <summary>
        /// Gets the meta data of the item, which can contain anything.
        /// </summary>
        public string MetaData { get; private set; }

        /// <summary>
        /// Gets a list of tags which may can optionally be attached on this item.
        /// </summary>
        public string[] Tags { get; private set; }

        /// <summary>
        /// Gets the content type of the item. This value can be <c>null</c>.
        /// </summary>
        public string ContentType { get; private set; }

        /// <summary>
        /// Gets the size of the cached content.
        /// </summary>
        public ulong ContentSize { get; private set; }

        /// <summary>
        /// Gets the download URL. This value is not <c>null</c> after item download or if it is
        /// a recently purchased consumable.
        /// </summary>
        public string DownloadURL { get; private set; }

        /// <summary>
        /// Gets the file name of the cached content of this item. This value can be <c>null</c>.
        /// </summary>
        public string LocalPath { get; private set; }

        /// <summary>
        /// Gets the description of this item. The value can be <c>null</c>, if no description
        /// was uploaded.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets time and date when this item was last purchased. If this item represents a
        /// non-consumable, this date is the time and date of the initial purchase.
        /// </summary>
        public DateTime PurchaseDate { get; private set; }

        /// <summary>
        /// Gets the price tier value.
        /// </summary>
        public PriceTier PriceTier { get; private set; }


        internal GameItem(Game game, string id) : base(id)
        {
            if (game == null)
            {
                throw new ArgumentNullException("game");
            }

            this.SetGame(game);
            this.SetTags(new string[0]);
        }

        /// <summary>
        /// The base constructor calls LoadFrom before the game is set, so LoadFrom must not use
        /// Game.
        /// </summary>
        internal GameItem(Game game, IJsonValue entityKeyPath) : base(entityKeyPath)
        {
            if (game == null)
            {
                throw new ArgumentNullException("game");
            }

            this.SetGame(game);
        }

        /// <summary>
        /// Copies a downloaded item; new content, URL and path replace the old ones only when
        /// given, and null or empty arguments keep the source values.
        /// </summary>
        internal GameItem(GameItem gameItem, byte[] contentBytes, string downloadURL, string localPath)
            : base(gameItem != null ? gameItem.ID : null)
        {
            if (gameItem == null)
            {
                throw new ArgumentNullException("gameItem");
            }

            this.SetGame(gameItem.Game);
            this.SetProductID(gameItem.ProductID);
            this.SetName(gameItem.Name);
            this.SetKind(gameItem.Kind);
            this.SetMetaData(gameItem.MetaData);
            this.SetTags(gameItem.Tags);
            this.SetContentType(gameItem.ContentType);
            this.SetContent(contentBytes ?? gameItem.Content);
            // The size is taken from the bytes actually held, so it is 0 with no content even if
            // the source reported a server size.
            this.SetContentSize((ulong)(Content != null ? Content.Length : 0));
            this.SetDownloadURL(string.IsNullOrEmpty(downloadURL) ? gameItem.DownloadURL : downloadURL);
            this.SetLocalPath(string.IsNullOrEmpty(localPath) ? gameItem.LocalPath : localPath);
            this.SetDescription(gameItem.Description);
            this.SetPurchaseDate(gameItem.PurchaseDate);
            this.SetPriceTier(gameItem.PriceTier);
            // The image dictionary is shared with the source item, not copied.
            this.imageURLs = gameItem.imageURLs;
        }

        private void SetGame(Game game)
        {
            this.Game = game;
        }

        private void SetProductID(string productId)
        {
            this.ProductID = productId;
        }

        private void SetName(string name)
        {
            this.Name = name;
        }

        private void SetKind(GameItemKind kind)
        {
            this.Kind = kind;
        }

        private void SetMetaData(string metaData)
        {
            this.MetaData = metaData;
        }

        private void SetTags(string[] tags)
        {
            this.Tags = tags;
        }

        private void SetContentType(string contentType)
        {
            this.ContentType = contentType;
        }

        private void SetContentSize(ulong contentSize)
        {
            this.ContentSize = contentSize;
        }

        private void SetDownloadURL(string downloadURL)
        {
            this.DownloadURL = downloadURL;
        }

        private void SetLocalPath(string localPath)
        {
            this.LocalPath = localPath;
        }

        private void SetDescription(string description)
        {
            this.Description = description;
        }

        private void SetPurchaseDate(DateTime purchaseDate)
        {
            this.PurchaseDate = purchaseDate;
        }

        private void SetPriceTier(PriceTier priceTier)
        {
            this.PriceTier = priceTier;
        }

        /// <summary>
        /// Returns a value indicating whether this instance is a consumeable
        /// that can be collected.
        /// </summary>
        /// <value>
        /// True, if the GameItem can be collected, False otherwise.
        /// </value>
        public bool IsCollectable { get { return Kind == GameItemKind.ConsumableCoinPack; } }

        /// <summary>
        /// Gets the content bytes of this item. The value can be <c>null</c> if the item is
        /// a download-item and is not yet fully-downloaded or in case the item is a consumable,
        /// since consumables are usually just represented by a balance.
        /// </summary>
        public byte[] Content { get; private set; }

        private void SetContent(byte[] content)
        {
            this.Content = content;
        }

        /// <summary>
        /// Returns the URL of the default image; otherwise, if there is exactly one image, its URL;
        /// otherwise null.
        /// </summary>
        public string ImageURL
        {
            get
            {
                string imageURL = GetImageUrl(DefaultImageKey);
                if (imageURL != null)
                {
                    return imageURL;
                }
                if (imageURLs != null && imageURLs.Count == 1)
                {
                    // Returns the only entry; the loop never runs a second time.
                    foreach (KeyValuePair<string, string> images in imageURLs)
                    {
                        return images.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a list of all available image keys.
        /// </summary>
        public IEnumerable<string> AvailableImageKeys { get { return imageURLs != null ? imageURLs.Keys : emptyStringEnumerable; } }

        /// <summary>
        /// Gets an URL for the image with the given key or null, if there is no image URL for
        /// the key.
        /// </summary>
        /// <param name="key">The key of the image. Use "default" for a single image.</param>
        public string GetImageUrl(string key)
        {
            string url;
            if (imageURLs != null && imageURLs.TryGetValue(key, out url))
            {
                return url;
            }
            return null;
        }

        internal bool MatchesProductId(string productID)
        {
            if (productID == null && ProductID == null)
            {
                return true;
            }
            // Ordinal string comparison treats null as smaller than any string, so a null on just
            // one side never matches.
            return String.Compare(productID, ProductID, StringComparison.Ordinal) == 0;
        }

        internal bool MatchesName(string name)
        {
            if (name == null && Name == null)
            {
                return true;
            }
            return String.Compare(name, Name, StringComparison.OrdinalIgnoreCase) == 0;
        }

        internal bool MatchesNameExact(string name)
        {
            if (name == null && Name == null)
            {
                return true;
            }
            // Unlike MatchesName, the exact match is case-sensitive.
            return String.Compare(name, Name, StringComparison.Ordinal) == 0;
        }



        internal override void LoadFrom(IJsonValue responseKeyPath)
        {
            // The kind is decided from the same record by CoinPack.HasValueData, the same test
            // Create uses to pick the subclass.
            this.SetKind(ParseKind(responseKeyPath));
            this.SetName(responseKeyPath["name"].StringValue);
            this.SetProductID(responseKeyPath["product_identifier", (string)null].StringValue);
            this.SetContentType(responseKeyPath["content_type", (string)null].StringValue);
            this.SetContentSize(responseKeyPath["content_size", 0u].UInt64Value);
            this.SetMetaData(responseKeyPath["meta_data", (string)null].StringValue);
            this.SetDescription(responseKeyPath["description"].StringValue);
            this.SetDownloadURL(responseKeyPath["url", (string)null].StringValue);
            this.SetLocalPath(responseKeyPath["path", (string)null].StringValue);
            // Tags are a space-separated string; repeated spaces yield no empty tags, and a
            // missing key yields an empty array.
            var tags = responseKeyPath["tags", String.Empty].StringValue;
            this.SetTags(tags.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            var purchaseDateKeyPath = responseKeyPath["purchase", (IJsonValue)null];
            if (purchaseDateKeyPath != null)
            {
                this.SetPurchaseDate(purchaseDateKeyPath["date"].DateTimeValue);
            }
            else
            {
                // DateTime.MaxValue marks "never purchased", and SaveAll skips it when writing.
                this.SetPurchaseDate(DateTime.MaxValue);
            }
            var imageURLsKeyPath = responseKeyPath["image_urls", (IJsonValue)null];
            if (imageURLsKeyPath != null)
            {
                imageURLs = new Dictionary<string, string>();
                foreach (IJsonValue kp in imageURLsKeyPath.ArrayItems)
                {
                    string key = kp["key"].StringValue;
                    string url = kp["url"].StringValue;
                    // On duplicate keys the last URL wins, since a later entry overwrites the
                    // earlier one.
                    if (imageURLs.ContainsKey(key))
                    {
                        imageURLs[key] = url;
                    }
                    else
                    {
                        imageURLs.Add(key, url);
                    }
                }
            }
            var priceTierKeyPath = responseKeyPath["price_tier", (IJsonValue)null];
            if (priceTierKeyPath != null)
            {
                // Without a "price_tier" key the price tier keeps its previous value.
                this.SetPriceTier(new PriceTier(priceTierKeyPath));
            }
        }

        internal override void SaveTo(IJsonWriter entityStore)
        {
        }

        internal override void SaveAll(IJsonWriter entityStore)
        {
            using (entityStore.BeginObject()) // Encapsulate content
            {
                entityStore.WriteProperty("id", ID);
                entityStore.WriteProperty("name", Name);
                entityStore.WriteProperty("product_identifier", ProductID);
                entityStore.WriteProperty("content_type", ContentType);
                entityStore.WriteProperty("content_size", (long)ContentSize);
                entityStore.WriteProperty("meta_data", MetaData);
                entityStore.WriteProperty("description", Description);
                entityStore.WriteProperty("path", LocalPath);
                entityStore.WriteProperty("tags", String.Join(" ", Tags));
                // MaxValue is the "not purchased" marker from LoadFrom, and MinValue is the
                // default of an unset date; neither is saved.
                if (PurchaseDate != DateTime.MaxValue && PurchaseDate != DateTime.MinValue)
                {
                    using (entityStore.BeginObject("purchase"))
                    {
                        entityStore.WriteProperty("date", PurchaseDate);
                    }
                }
                if (imageURLs != null)
                {
                    using (entityStore.BeginArray("image_urls"))
                    {
                        foreach (KeyValuePair<string, string> image in imageURLs)
                        {
                            using (entityStore.BeginObject())
                            {
                                entityStore.WriteProperty("key", image.Key);
                                entityStore.WriteProperty("url", image.Value);
                            }
                        }
                    }
                }
            }
        }

        internal static GameItemKind ParseKind(IJsonValue responseKeyPath)
        {
            // A null record, or one without coin pack value data, counts as a nonconsumable.
            if (responseKeyPath == null)
            {
                return GameItemKind.Nonconsumable;
            }

            if (!CoinPack.HasValueData(responseKeyPath))
            {
                return GameItemKind.Nonconsumable;
            }

            return GameItemKind.ConsumableCoinPack;
        }


        internal static GameItem Create(Game game, IJsonValue responseKeyPath)
        {
            if (game == null)
            {
                throw new ArgumentNullException("game");
            }

            // A null record yields null instead of throwing, unlike a null game.
            if (responseKeyPath == null)
            {
                return null;
            }

            if (CoinPack.HasValueData(responseKeyPath))
            {
                return new CoinPack(game, responseKeyPath);
            }

            return new GameItem(game, responseKeyPath);
        }
    }
}
