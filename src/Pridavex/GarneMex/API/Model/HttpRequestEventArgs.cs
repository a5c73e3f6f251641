using System;
using System.Linq;
using System.Net;

namespace Pridavex.GarneMex.API.Model
{
    /// <summary>
    /// Provides data information for a <see cref="HttpRequest"/>.
    /// </summary>
    /// <seealso cref="HttpRequest.Loaded"/>
    /// <seealso cref="HttpRequest.Failed"/>
    public sealed class HttpRequestEventArgs : EventArgs
    {
        #region Initializers

        /// <summary>
        /// Both arguments are required, so every data property below can read Response without a
        /// null check.
        /// </summary>
        internal HttpRequestEventArgs(HttpRequest request, HttpResponse eventSource)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            if( eventSource == null) 
            {
                throw new ArgumentNullException("eventSource");
            }
            Request = request;
            Response = eventSource;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="HttpRequest"/> associated with the event.
        /// </summary>
        public HttpRequest Request { get; private set; }
        HttpResponse Response { get; set; }

        /// <summary>
        /// Gets the string data received from an Internet source in a <see cref="Loaded"/> event.
        /// </summary>
        public String StringData
        {
            // The string, bytes and status all come from the same reply object, so they always
            // describe the same response.
            get { return Response.StringContent; }
        }

        /// <summary>
        /// Gets the byte data received from an Internet source in a <see cref="Loaded"/> event.
        /// </summary>
        public Byte[] BinaryData
        {
            get { return Response.RawContent; }
        }

        /// <summary>
        /// Gets the status code response from the request to an Internet source in a <see cref="Loaded"/> event.
        /// </summary>
        public HttpStatusCode StatusCode
        {
            get { return Response.HttpStatusCode; }
        }

        /// <summary>
        /// Gets the response status description from the request to an Internet source in a <see cref="Loaded"/> event.
        /// </summary>
        public String StatusDescription
        {
            get { return Response.HttpStatusDescription; }
        }

        #endregion
    }
}
