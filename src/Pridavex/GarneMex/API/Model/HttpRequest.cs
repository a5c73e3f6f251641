using System;
using Pridavex.GarneMex.API;
using System.Net;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Represents an HTTP connection to the Pridavex backend.
    /// </summary>
    public sealed class HttpRequest
    {
        #region Initializers

        /// <summary>
        /// Both handlers are registered once, in the constructor, before Get can be called, so no
        /// completion can come before the events exist.
        /// </summary>
        internal HttpRequest(IImageUploader request, BodyFormat format)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            _request = request;
            _format = format;
            // Success and failure from the uploader are passed on through the Loaded and Failed
            // events, with this request as sender.
            _request.AddCompletedHandler(new EventHandler<HttpResponse>(HandleRequestFinished));
            _request.AddFailedHandler(new EventHandler<HttpResponse>(HandleRequestFailed));
        }

        #endregion

        #region Properties

        readonly IImageUploader _request;
        readonly BodyFormat _format;

        /// <summary>
        /// Schedules an event handler to be called when the connection is established successfullv.
        /// </summary>
        public event EventHandler<HttpRequestEventArgs> Loaded;

        /// <summary>
        /// Schedules an event handler to be called when the connection cannot be established.
        /// </summary>
        public event EventHandler<HttpRequestEventArgs> Failed;

        /// <summary>
        /// Every failure reply is wrapped in HttpRequestEventArgs. Its constructor throws if the
        /// reply is null, so a null response never reaches subscribers.
        /// </summary>
        void HandleRequestFailed(object sender, HttpResponse e)
        {
            EventDispatch.Raise(Failed, this, new HttpRequestEventArgs(this, e));
        }

        void HandleRequestFinished(object sender, HttpResponse e)
        {
            EventDispatch.Raise(Loaded, this, new HttpRequestEventArgs(this, e));
        }

        /// <summary>
        /// Gets or sets the time, in milliseconds, that the underlying <see cref="System.Net.HttpWebRequest"/> waits for a response before timing out and an exception being thrown.
        /// </summary>
        public int Timeout
        {
            // This value is passed straight to the uploader and not checked here. A zero or
            // negative value is handled by the uploader.
            get { return _request.Timeout; }
            set { _request.Timeout = value; }
        }

        /// <summary>
        /// Gets or sets the user information associated with a client that is accessing an Hypertext Transfer Protocol (HTTP) resource.
        /// </summary>
        public object Tag
        {
            get { return _request.Tag; }
            set { _request.Tag = value; }
        }

        /// <summary>
        /// Gets or sets the credentials for basic authentification. This uses UTF8 encoding, but no pre-authentication.
        /// </summary>
        public NetworkCredential NetworkCredential
        {
            get { return _request.NetworkCredential; }
            set { _request.NetworkCredential = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the connection with a server specified by <see cref="HttpRequest"/> on a
        /// background thread.
        /// </summary>
        public void Get()
        {
            // Only (HTTP)GET requests are allowed for media content.
            _request.SendAsync(StringTable.Get(-1558476183), _format);
        }

        /// <summary>
        /// Cancels the connection.
        /// </summary>
        public void Cancel()
        {
            // Cancelling is left to the uploader. Whether Failed is raised afterwards depends on
            // the uploader.
            _request.Cancel();
        }

        #endregion
    }
}
