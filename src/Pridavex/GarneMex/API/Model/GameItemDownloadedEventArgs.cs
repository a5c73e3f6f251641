using System;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> used to communicate a <see cref="GameItem"/> download
    /// to another component.
    /// </summary>
    public sealed class GameItemDownloadedEventArgs : RequestControllerEventArgs<IGameItemController>
    {
        private GameItem gameItem;
        private string localPath;

        /// <summary>
        /// The game item is required; the local path is left null until a caller sets it.
        /// </summary>
        internal GameItemDownloadedEventArgs(IGameItemController requestController, GameItem gameItem) : base(requestController)
        {
            if (gameItem == null)
            {
                throw new ArgumentNullException("gameItem");
            }

            this.SetGameItem(gameItem);
        }

        /// <summary>
        /// Gets the <see cref="GameItem"/> that has been downloaded.
        /// </summary>
        public GameItem GameItem { get { return this.gameItem; } }

        private void SetGameItem(GameItem gameItem)
        {
            this.gameItem = gameItem;
        }
        
        /// <summary>
        /// Gets or sets the local path.
        /// </summary>
        /// <value>
        /// The local path.
        /// </value>
        public string LocalPath
        {
            get
            {
                return this.localPath;
            }
            set
            {
                this.localPath = value;
            }
        }
    }
}
