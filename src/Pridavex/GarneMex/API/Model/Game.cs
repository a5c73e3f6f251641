using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// This class represents a video game.
    /// </summary>
	public class Game : Entity, IMessageTarget
	{
        private ScoreFormatter scoreFormatter;

        // HTTP Response Content
        private Version version;

        private string name;
        private string publisherName;
        private string description;

        private int modeCount;

        private string imageURL;

        private string downloadURL;

        private string scoreFormatterContent;

        internal Game(string id) : base(id)
		{
		}

        /// <summary>
        /// Only the version is required; a null name or URL is accepted.
        /// </summary>
        internal Game(string name, Version version, string id, string publisherName, string description, int modeCount, string imageURL, string downloadURL ) : base(id)
        {
            if( version == null )
            {
                throw new ArgumentNullException( "version" );
            }

            this.SetVersion( version );
            this.SetName( name );
            this.SetPublisherName( publisherName );
            this.SetDescription( description );
            this.SetModeCount( modeCount );
            this.SetImageURL( imageURL );
            this.SetDownloadURL( downloadURL );
        }

        /// <summary>
        /// The base constructor calls LoadFrom, so the whole game is read from the record during
        /// construction.
        /// </summary>
        internal Game(IJsonValue entityKeyPath)
            : base(entityKeyPath)
		{
		}

        /// <summary>
        /// Gets the version of the game.
        /// </summary>
        /// <value>
        /// The version of the game.
        /// <see cref="System.Version"/>
        /// </value>
        public Version Version { get { return this.version; } }

        private void SetVersion(Version version) { this.version = version; }

        /// <summary>
        /// Gets the name of the game.
        /// </summary>
        /// <value>
        /// The name of the game.
        /// </value>
        public string Name { get { return this.name; } }

        private void SetName(string name) { this.name = name; }

        /// <summary>
        /// Gets the publisher name of the game.
        /// </summary>
        /// <value>
        /// The publisher name of the game.
        /// </value>
        public string PublisherName { get { return this.publisherName; } }

        private void SetPublisherName(string publisherName) { this.publisherName = publisherName; }

        /// <summary>
        /// Gets the description of the game.
        /// </summary>
        /// <value>
        /// The description of the game.
        /// </value>
        public string Description { get { return this.description; } }

        private void SetDescription(string description) { this.description = description; }

        /// <summary>
        /// Gets the number of game modes of this game.
        /// </summary>
        /// <value>
        /// The number of game modes.
        /// </value>
        public int ModeCount { get { return this.modeCount; } }

        private void SetModeCount(int modeCount) { this.modeCount = modeCount; }

        /// <summary>
        /// Gets the URL to the image of the game.
        /// </summary>
        /// <value>
        /// The URL to the game's image.
        /// </value>
        public string ImageURL { get { return this.imageURL; } }

        private void SetImageURL(string imageURL) { this.imageURL = imageURL; }

        /// <summary>
        /// Gets the URL to game downloading page.
        /// </summary>
        /// <value>
        /// The URL to the game's downloading page.
        /// </value>
        public string DownloadURL { get { return this.downloadURL; } }

        private void SetDownloadURL(string downloadURL) { this.downloadURL = downloadURL; }

        protected internal string ScoreFormatterContent
        {
            get { return this.scoreFormatterContent; }
            protected set { this.scoreFormatterContent = value; }
        }
        
        private bool HasValidName()
        {
            return !string.IsNullOrEmpty(this.Name);
        }

        internal bool HasVersion()
        {
            return this.Version != null;
        }

        /// <summary>
        /// A game the server knows, i.e. one with an id; requests about a game need it.
        /// </summary>
        internal bool IsValid
        {
            get { return this.HasId(); }
        }

        /// <summary>
        /// Gets the score formatter of the game.
        /// </summary>
        /// <value>
        /// <see cref="ScoreFormatter"/>
        /// </value>
        public ScoreFormatter ScoreFormatter
        {
            // The formatter is built once and cached; later changes to ScoreFormatterContent do
            // not rebuild it.
            get
            {
                if (this.scoreFormatter != null)
                {
                    return this.scoreFormatter;
                }

                if (this.ScoreFormatterContent != null)
                {
                    this.scoreFormatter = new ScoreFormatter(this.ScoreFormatterContent, this.ModeCount);
                }
                else
                {
                    // With no formatter text from the server, the text stored locally for this
                    // game id is used.
                    this.scoreFormatter = new ScoreFormatter(EncryptedFileStore.LoadScoreFormatter(this.ID), this.ModeCount);
                }

                return this.scoreFormatter;
            }
            protected set
            {
                scoreFormatter = value;
            }
        }

        internal override void SaveTo(IJsonWriter entityStore)
        {
            // Games are read-only on the client, so the plain save path always throws; SaveAll is
            // not overridden and throws as well.
            throw new InvalidOperationException("Games cannot be modified by the user or client application.");
        }

        internal override void LoadFrom(IJsonValue responseKeyPath)
        {
            // The keys indexed without a default value are treated as required; description and
            // formatter pass a null default and may be absent.
            this.SetName(responseKeyPath["name"].StringValue);
            this.SetPublisherName(responseKeyPath["publisher_name"].StringValue);
            this.SetDescription(responseKeyPath["description", (string)null].StringValue);
            this.SetVersion(DateFormatter.ParseVersion(responseKeyPath["version"].StringValue));
            this.ScoreFormatterContent = responseKeyPath["formatter", (string)null].StringValue;
            this.SetModeCount(responseKeyPath["mode_count"].Int32Value);
            this.SetImageURL(responseKeyPath["image_url"].StringValue);
            this.SetDownloadURL(responseKeyPath["url"].StringValue);
        }

        /// <summary>
        /// Returns a string that contains entity's human-readable descriptive text
        /// </summary>
        /// <returns>Human-readable description of the game</returns>
        public override string ToString()
        {
            if (!this.HasValidName())
            {
                // Falls back to the id, which may itself be null.
                return this.ID;
            }

            return this.Name + " " + "(Version" + " " + (this.Version != null ? this.Version.ToString() : "unknown") + ", ID" + " " + this.ID + ")";
        }

        // IMessageTarget for API reward message
        string IMessageTarget.ID { get { return this.ID; } }

        /// <summary>
        /// The message target name is the fixed literal "game", not the game's own name.
        /// </summary>
        string IMessageTarget.Name { get { return "game"; } }
	}
}
