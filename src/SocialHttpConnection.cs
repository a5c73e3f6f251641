/*
 * Sends one HTTP request at a time with HttpWebRequest and reports the outcome through the
 * Completed or Failed events. HandleRequest validates its arguments, builds the URL from _Address
 * plus the resource, and signs the content. It then either sends synchronously or chains
 * BeginGetRequestStream, HandleRequestStream and BeginGetResponse, passing a RequestState that
 * carries the request, body, content and sink. HandleResponse reads the reply and raises Failed
 * for error statuses or read failures and Completed otherwise, unless WasNotCanceled reports a
 * cancel. HttpRequest holds the running request: HandleRequest refuses to start while it is set,
 * and CancelRequest atomically takes and aborts it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;

internal partial class SocialHttpConnection : HttpConnectionBase
{
    #region Networking implementations

    private void HandleRequest(String resource, String body, Byte[] content, String verb, Boolean async, ResponseSink sink)
    {
        // body is required even when there are no content bytes; a null body is rejected before
        // anything is built.
        if (body == null)
        {
            throw new ArgumentOutOfRangeException(StringResources.GetString(-602879336));
        }

        if (HttpRequest != null)
        {
            throw new InvalidOperationException("currently, there is another request already running");
        }

        // The verb must match one of two allowed values; any other is rejected before a request is
        // created.
        if (verb != StringResources.GetString(-602874029) && verb != StringResources.GetString(-602876903))
        {
            throw new InvalidOperationException(StringResources.GetString(-602879236));
        }

        DateTime time = DateTime.Now;
        // A null or empty resource targets _Address itself; otherwise the resource is appended as
        // it is, with no separator added.
        string url = string.IsNullOrEmpty(resource) ? _Address : _Address + resource;

        // The signature is computed over the raw content bytes. The captured time goes to _Init,
        // and HandleResponse later parses a request header as DateTime ticks to log elapsed
        // seconds.
        HttpWebRequest httpReq = _Init(url, verb, time, _ComputeSignature(content));

        _LogAndFillRequest(httpReq);

        if (async)
        {
            var info = new RequestState(httpReq, body, content, sink);

            // Non-empty content has to be written to the request stream first, so in that case the
            // response is requested from HandleRequestStream; without content it is requested
            // directly.
            if (content != null && content.Length > 0)
            {
                httpReq.BeginGetRequestStream(HandleRequestStream, info);
            }
            else
            {
                TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602879476), time, httpReq.RequestUri.AbsoluteUri));
                try
                {
                    httpReq.BeginGetResponse(new AsyncCallback(OnResponse), info);
                }
                catch (WebException We)
                {
                    // A canceled request is dropped without a callback; other web errors go to
                    // ProcessResponse with a null response.
                    if (We.Status != WebExceptionStatus.RequestCanceled)
                    {
                        ProcessResponse(httpReq, null, sink);
                    }
                }
            }
        }
        else
        {
            if (content != null && content.Length > 0)
            {
                TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602879407), body != null ? body.Length : 0, time, httpReq.RequestUri.AbsoluteUri, GetTokensBlackList()));
                TraceLog.WriteWarning(body ?? String.Empty);

                // _HandleRequestStream writes the content synchronously when given a null
                // IAsyncResult; a true result ends the call without reading a response.
                if (_HandleRequestStream(httpReq, null, content))
                {
                    return;
                }
            }
            else
            {
                TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602879476), DateTime.Now, httpReq.RequestUri.AbsoluteUri));
            }

            Boolean doHandle = true;
            HttpWebResponse response;

            try
            {
                response = _GetResponse(httpReq);
            }
            catch (WebException We)
            {
                // For HTTP error statuses the WebException still carries the server's response, so
                // that response is processed; We.Response can be null for transport failures, and
                // nothing is processed after a cancel.
                doHandle = We.Status != WebExceptionStatus.RequestCanceled;
                response = (HttpWebResponse)We.Response;
            }

            if (doHandle)
            {
                ProcessResponse(httpReq, response, sink);
            }
        }
    }

    public void CancelRequest()
    {
        // Exchange takes and clears the field in one step, so of two concurrent CancelRequest
        // calls only one gets the request and aborts it.
        HttpWebRequest http = Interlocked.Exchange(ref HttpRequest, null);

        if (http != null)
        {
            TraceLog.WriteWarning(StringResources.GetString(-602878591));
            http.Abort();
        }
    }

    private void HandleRequestStream(IAsyncResult result)
    {
        RequestState info = (RequestState)result.AsyncState;

        // This callback is only started for non-empty content, so missing state or bytes means the
        // RequestState is inconsistent.
        if (info == null || info.GetBytes() == null || info.GetBytes().Length == 0)
        {
            throw new InvalidOperationException("invalid task details");
        }

        HttpWebRequest httpReq = info.GetRequest();
        String body = info.GetBody();
        DateTime time = DateTime.Now;

        // As in the synchronous path, true from _HandleRequestStream means no response is
        // requested.
        if (_HandleRequestStream(httpReq, result, info.GetBytes()))
        {
            return;
        }

        TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602879407), body != null ? body.Length : 0, time, httpReq.RequestUri.AbsoluteUri, GetTokensBlackList()));
        TraceLog.WriteWarning(body ?? String.Empty);

        try
        {
            httpReq.BeginGetResponse(new AsyncCallback(OnResponse), info);
        }
        catch (WebException We)
        {
            if (We.Status != WebExceptionStatus.RequestCanceled)
            {
                ProcessResponse(httpReq, null, info.GetSink());
            }
        }
    }

    private void HandleResponse(HttpWebRequest http, HttpWebResponse response, ResponseSink sink)
    {
        HttpStatusCode statusCode = response.StatusCode;
        String statusDescription = String.IsNullOrEmpty(response.StatusDescription) ? response.StatusCode.ToString() : response.StatusDescription;

        String text;
        Byte[] bytes;
        Stream stream;
        Int64 length;

        // For error statuses the body is read only for logging and for the Failed event; any read
        // exception is swallowed and the event gets null text, bytes and stream.
        if (IsErrorStatus(statusCode))
        {
            // Elapsed seconds are the difference between now and the ticks stored in a request
            // header when the request was set up.
            TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602878510), GetContentLength(response), DateTime.Now, (DateTime.Now - new DateTime(Int64.Parse(http.Headers[StringResources.GetString(-602878562)]))).TotalSeconds, response.StatusCode, (Int32)statusCode, statusDescription, response.ContentType));

            try
            {
                ReadResponse(response, sink, out text, out bytes, out stream);

                if (bytes != null || stream != null)
                {
                    TraceLog.WriteWarning("not printing out the received stream");
                }
                else
                {
                    TraceLog.WriteWarning(text ?? String.Empty);
                }
            }
            catch
            {
                text = null;
                bytes = null;
                stream = null;
            }

            // WasNotCanceled decides whether subscribers hear anything; for a canceled request
            // only a warning is logged.
            if (WasNotCanceled(http))
            {
                CompletionCallbackInvoker.Invoke<ResponseEventArgs>(Failed, this, new ResponseEventArgs(this, statusCode, statusDescription, text, bytes, stream));
                return;
            }

            TraceLog.WriteWarning(StringResources.GetString(-602878686));
            return;
        }

        try
        {
            ReadResponse(response, sink, out text, out bytes, out stream);

            // The logged length prefers the text's character count, then the byte count, then the
            // content length; for example, a 120-character text logs 120 even if its encoded body
            // is longer.
            length = text != null ? text.Length : bytes != null ? bytes.Length : GetContentLength(response);

            TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602878510), length, DateTime.Now, (DateTime.Now - new DateTime(Int64.Parse(http.Headers[StringResources.GetString(-602878562)]))).TotalSeconds, response.StatusCode, (Int32)statusCode, statusDescription, response.ContentType));

            if (bytes != null || stream != null)
            {
                TraceLog.WriteWarning("not printing out the received stream");
            }
            else
            {
                TraceLog.WriteWarning(text ?? String.Empty);
            }
        }
        catch (Exception Exc)
        {
            TraceLog.WriteWarning(String.Format("invalid web response, exception details: {0}", Exc.Message));

            if (WasNotCanceled(http))
            {
                // A failed read raises Failed with only the status and description, without any
                // payload.
                CompletionCallbackInvoker.Invoke<ResponseEventArgs>(Failed, this, new ResponseEventArgs(this, statusCode, statusDescription));
            }
            else
            {
                TraceLog.WriteWarning(StringResources.GetString(-602878686));
            }

            return;
        }

        if (WasNotCanceled(http))
        {
            CompletionCallbackInvoker.Invoke<ResponseEventArgs>(Completed, this, new ResponseEventArgs(this, statusCode, statusDescription, text, bytes, stream));
            return;
        }

        TraceLog.WriteWarning(StringResources.GetString(-602878686));
    }

    private void HandleError(HttpWebRequest http)
    {
        if (WasNotCanceled(http))
        {
            TraceLog.WriteWarning(String.Format(CultureInfo.InvariantCulture, StringResources.GetString(-602878833), DateTime.Now));
            // Errors without a usable response are reported to subscribers as ServiceUnavailable
            // (503).
            CompletionCallbackInvoker.Invoke<ResponseEventArgs>(Failed, this, new ResponseEventArgs(this, HttpStatusCode.ServiceUnavailable, null));
            return;
        }

        TraceLog.WriteWarning("there was an exception, but request was already canceled");
    }

    #endregion

    #region Mixed Implementations

    /// <summary>
    /// HttpWebResponse.ContentLength is -1 when no length is known; only then is a specific header
    /// parsed as an invariant integer, so a header value of "2048" returns 2048.
    /// </summary>
    private static Int64 GetContentLength(HttpWebResponse response)
    {
        if (response == null)
        {
            throw new ArgumentNullException("response");
        }

        if (response.ContentLength >= 0)
        {
            return response.ContentLength;
        }

        if (response.Headers[StringResources.GetString(-602878933)] != null)
        {
            try
            {
                return Int64.Parse(response.Headers[StringResources.GetString(-602878933)], NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            catch (Exception Exc)
            {
                // An unparseable header is logged and the exception rethrown to the caller rather
                // than mapped to -1.
                TraceLog.WriteWarningException(Exc);
                throw;
            }
        }

        // -1 means the length is unknown, when neither the property nor the header supplies it.
        return -1;
    }

    #endregion
}
