/*
 * Sends one HTTP request at a time to a fixed base address, either blocking or through the
 * Begin/End callbacks, and reports each outcome through the completed and failed handlers. Request
 * builds the web request, signs any body with an HMAC header and writes the body. Every path then
 * meets in HandleResponse: a synchronous reply, OnResponse, or a thrown exception. HandleResponse
 * processes a reply by its status, or reports a 503 failure when there is none, and then frees
 * currentRequest. Request refuses to start while currentRequest is set, CancelRequest clears and
 * aborts it, and events are raised only for the request still current. TRACE is defined here, so
 * the Conditional trace calls are compiled in.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

internal partial class HttpRequestClient : IImageUploader
{
  /// <summary>
  /// All checks run before a web request is created, so a refused call leaves currentRequest and
  /// lastRequestTime unchanged. Example: a 10-byte postBytes with postBytesLength 12 throws; a
  /// length of 10 or less passes.
  /// </summary>
  private void Request(string url, string postString, byte[] postBytes, int postBytesLength, string method, bool isAsync, BodyFormat format)
  {
    if (postString == null)
    {
      throw new ArgumentOutOfRangeException(StringTable.Get(-1558473259));
    }
    // Only one request may be under way: currentRequest stays set from CreateWebRequest until
    // HandleResponse or CancelRequest clears it.
    if (currentRequest != null)
    {
      throw new InvalidOperationException(StringTable.Get(-1558476241));
    }
    // The method must equal one of the four values from the string table; any other value throws
    // before a request exists.
    if (!(method == StringTable.Get(-1558470718)) && (method != StringTable.Get(-1558476183)) && (method != StringTable.Get(-1558476161)) && (method != StringTable.Get(-1558476224)))
    {
      throw new InvalidOperationException(StringTable.Get(-1558476202));
    }
    if ((postBytes != null) && (postBytesLength > postBytes.Length))
    {
      throw new ArgumentOutOfRangeException(StringTable.Get(-1558476154));
    }

    DateTime now = DateTime.Now;
    // A null or empty url sends to the base address alone; any other url is appended to it as it
    // stands, with no separator added.
    string requestUrl = string.IsNullOrEmpty(url) ? baseUrl : baseUrl + url;
    // The MAC is computed over the body before the request exists. CreateWebRequest also records
    // the new request as currentRequest.
    HttpWebRequest webRequest = this.CreateWebRequest(requestUrl, method, now, this.CalculateMacForData(postBytes, postBytesLength));
    this.SetupWebRequest(webRequest);
    // This time is what GetRequestStartTime returns, so every elapsed-seconds figure in the logs
    // is measured from here.
    lastRequestTime = now;
    if (isAsync)
    {
      RequestState asyncState = new RequestState(webRequest, postString, postBytes, postBytesLength, format);
      // A body is sent only when the array is non-empty and the length is positive. Example: an
      // empty array, or a 5-byte array with length 0, goes straight to BeginGetResponse.
      if ((postBytes != null) && (postBytes.Length > 0) && (postBytesLength > 0))
      {
        // OnRequestStream continues from here: it writes the body and then asks for the response.
        webRequest.BeginGetRequestStream(new AsyncCallback(this.OnRequestStream), asyncState);
      }
      else
      {
        object[] args = new object[2];
        args[0] = now;
        args[1] = webRequest.RequestUri.AbsoluteUri;
        Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558476137), args));
        try
        {
          webRequest.BeginGetResponse(new AsyncCallback(this.OnResponse), asyncState);
        }
        catch (SecurityException exc)
        {
          this.HandleResponse(webRequest, null, format, exc);
        }
        catch (ProtocolViolationException exc2)
        {
          this.HandleResponse(webRequest, null, format, exc2);
        }
        catch (WebException exc3)
        {
          if (exc3.Status != WebExceptionStatus.RequestCanceled)
          {
            this.HandleResponse(webRequest, null, format, exc3);
          }
        }
      }
    }
    else
    {
      if ((postBytes != null) && (postBytes.Length > 0) && (postBytesLength > 0))
      {
        object[] binaryArgs = new object[4];
        binaryArgs[0] = postString.Length;
        binaryArgs[1] = now;
        binaryArgs[2] = webRequest.RequestUri.AbsoluteUri;
        binaryArgs[3] = GetContentType();
        Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558476038), binaryArgs));
        TraceRequestBody(GetContentType(), postString);
        // WritePostData returns true only when writing failed and the failure has been reported,
        // so no response is fetched.
        if (this.WritePostData(webRequest, null, postBytes, postBytesLength))
        {
          return;
        }
      }
      else
      {
        object[] args = new object[2];
        args[0] = now;
        args[1] = webRequest.RequestUri.AbsoluteUri;
        Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558476137), args));
      }

      // handleReply becomes false only for a cancellation, which leaves nothing to report.
      bool handleReply = true;
      Exception exception = null;
      HttpWebResponse response;
      try
      {
        response = this.Fire(webRequest);
      }
      catch (SecurityException ex)
      {
        response = null;
        exception = ex;
      }
      catch (ProtocolViolationException ex3)
      {
        response = null;
        exception = ex3;
      }
      catch (WebException exc7)
      {
        handleReply = exc7.Status != WebExceptionStatus.RequestCanceled;
        // A WebException can carry the server's reply, such as a 404 with a body. That reply then
        // goes through ProcessResponse instead of the 503 path.
        response = (HttpWebResponse) exc7.Response;
        exception = exc7;
      }

      if (handleReply)
      {
        this.HandleResponse(webRequest, response, format, exception);
      }
    }
  }

  /// <summary>
  /// Calls to a Conditional method are compiled only where TRACE is defined at the call site; this
  /// file defines it.
  /// </summary>
  [Conditional("TRACE")]
  private static void TraceRequestBody(string contentType, string msg)
  {
    if (string.IsNullOrEmpty(msg))
    {
      return;
    }
    // The label is two fixed parts followed by the content type, with the separator added only
    // when a content type is set.
    string str = StringTable.Get(-1558474070) + StringTable.Get(-1558475975) + (string.IsNullOrEmpty(contentType) ? string.Empty : StringTable.Get(-1558476004)) + contentType;

    Log.Write(str, msg);
  }

  [Conditional("TRACE")]
  private static void TraceResponseBody(string contentType, string msg, bool isBinary)
  {
    // A binary body is traced as a fixed placeholder instead of its bytes, even when it is empty.
    if (!isBinary && string.IsNullOrEmpty(msg))
    {
      return;
    }
    string str = StringTable.Get(-1558474070)
      + StringTable.Get(-1558475932) +
      (string.IsNullOrEmpty(contentType) ? string.Empty : StringTable.Get(-1558476004)) + contentType;
    if (isBinary)
    {
      Log.Write(str, StringTable.Get(-1558473223));
    }
    else
    {
      Log.Write(str, msg);
    }
  }

  public void CancelRequest()
  {
    // Exchange lets only one caller take the request. Aborting makes its pending operation end
    // with RequestCanceled, which every catch here skips, so a cancelled request raises no event.
    HttpWebRequest httpWebRequest = Interlocked.Exchange<HttpWebRequest>(ref this.currentRequest, null);
    if (httpWebRequest != null)
    {
      Log.WriteDebug(StringTable.Get(-1558475940));
      httpWebRequest.Abort();
    }
  }

  private void OnRequestStream(IAsyncResult asyncResult)
  {
    RequestState state = (RequestState) asyncResult.AsyncState;
    // The state must carry a non-empty body; anything else throws on the callback thread.
    if ((state == null) || (state.GetPostBytes() == null) || (state.GetPostBytes().Length == 0) || (state.GetPostBytesLength() == 0))
    {
      throw new InvalidOperationException(StringTable.Get(-1558475855));
    }

    HttpWebRequest webRequest = state.GetRequest();
    string postString = state.GetPostString();

    DateTime now = DateTime.Now;
    // With asyncResult given, WritePostData takes the stream from EndGetRequestStream.
    if (this.WritePostData(webRequest, asyncResult, state.GetPostBytes(), state.GetPostBytesLength()))
    {
      return;
    }

    // On this path the request is logged after the body has been written; the blocking path logs
    // it before.
    object[] args = new object[4];
    args[0] = (postString != null) ? postString.Length : 0;
    args[1] = now;
    args[2] = webRequest.RequestUri.AbsoluteUri;
    args[3] = GetContentType();
    Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558476038), args));
    TraceRequestBody(GetContentType(), postString);
    try
    {
      webRequest.BeginGetResponse(new AsyncCallback(this.OnResponse), state);
    }
    catch (SecurityException exc)
    {
      this.HandleResponse(webRequest, null, state.GetFormat(), exc);
    }
    catch (ProtocolViolationException exc2)
    {
      this.HandleResponse(webRequest, null, state.GetFormat(), exc2);
    }
    catch (WebException exc3)
    {
      if (exc3.Status != WebExceptionStatus.RequestCanceled)
      {
        this.HandleResponse(webRequest, null, state.GetFormat(), exc3);
      }
    }
  }

  private void ProcessResponse(HttpWebRequest request, HttpWebResponse response, BodyFormat format)
  {
    HttpStatusCode statusCode = response.StatusCode;
    // An empty StatusDescription falls back to the enum name, for example "NotFound" for 404.
    string text = string.IsNullOrEmpty(response.StatusDescription) ? statusCode.ToString() : response.StatusDescription;
    string postString;
    byte[] postData;
    Stream responseStream;

    // Any status outside 200–299 (for example 302 or 500) takes the failure path. The body is
    // still read, so the failed handlers can see the error body.
    if (IsErrorStatus(statusCode))
    {
      object[] args = new object[7];
      // GetContentLength runs outside the try below, so a header that does not parse goes up to
      // HandleResponse.
      args[0] = GetContentLength(response);
      args[1] = DateTime.Now;
      args[2] = (DateTime.Now - GetRequestStartTime(request)).TotalSeconds;
      args[3] = statusCode;
      args[4] = (int) statusCode;
      args[5] = text;
      args[6] = string.IsNullOrEmpty(response.ContentType) ? StringTable.Get(-1558476789) : response.ContentType;
      Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558475877), args));

      try
      {
        ReadResponse(response, format, out postString, out postData, out responseStream);
        TraceResponseBody(response.ContentType, postString, (postData != null) || (responseStream != null));
      }
      catch
      {
        postString = null;
        postData = null;
        responseStream = null;
      }

      // The reply to a request that is no longer current, because it was cancelled or replaced, is
      // only logged.
      if (IsCurrentRequest(request))
      {
        EventDispatch.Raise<HttpResponse>(requestFailed, this, new HttpResponse(this, statusCode, text, postString, postData, responseStream));
        return;
      }
      Log.WriteDebug(StringTable.Get(-1558476690));
      return;
    }

    try
    {
      ReadResponse(response, format, out postString, out postData, out responseStream);
      // The logged length is in characters for text, in bytes for binary data, or the header
      // length for a stream, which can be -1.
      long length = postString != null ? postString.Length : (postData != null ? postData.Length : GetContentLength(response));

      object[] args2 = new object[7];
      args2[0] = length;
      args2[1] = DateTime.Now;
      args2[2] = (DateTime.Now - GetRequestStartTime(request)).TotalSeconds;
      args2[3] = statusCode;
      args2[4] = (int) statusCode;
      args2[5] = text;
      args2[6] = string.IsNullOrEmpty(response.ContentType) ? StringTable.Get(-1558476789) : response.ContentType;
      Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558475877), args2));

      TraceResponseBody(response.ContentType, postString, (postData != null) || (responseStream != null));
    }
    catch (Exception ex)
    {
      Log.WriteDebug(string.Format(StringTable.Get(-1558476639), ex.Message));
      if (IsCurrentRequest(request))
      {
        EventDispatch.Raise<HttpResponse>(requestFailed, this, new HttpResponse(this, statusCode, text));
      }
      else
      {
        Log.WriteDebug(StringTable.Get(-1558476690));
      }

      return;
    }

    if (IsCurrentRequest(request))
    {
      EventDispatch.Raise<HttpResponse>(requestCompleted, this, new HttpResponse(this, statusCode, text, postString, postData, responseStream));
      return;
    }
    Log.WriteDebug(StringTable.Get(-1558476690));
  }

  private void ReportFailure(HttpWebRequest request, HttpStatusCode statusCode, string description)
  {
    // As with replies, only the current request is reported; a stale one is only logged.
    if (IsCurrentRequest(request))
    {
      object[] args = new object[2];
      args[0] = DateTime.Now;
      args[1] = (DateTime.Now - GetRequestStartTime(request)).TotalSeconds;
      Log.WriteDebug(string.Format(CultureInfo.InvariantCulture, StringTable.Get(-1558476659), args));
      EventDispatch.Raise<HttpResponse>(requestFailed, this, new HttpResponse(this, statusCode, description));
    }
    else
    {
      Log.WriteDebug(StringTable.Get(-1558476539));
    }
  }

  private static long GetContentLength(HttpWebResponse response)
  {
    if (response == null)
    {
      throw new ArgumentNullException(StringTable.Get(-1558476466));
    }

    // A negative ContentLength means the reply gave no length. In that case the header named by
    // the string table is parsed as an invariant integer.
    if ((int) response.ContentLength >= 0)
    {
      return response.ContentLength;
    }

    if (response.Headers[StringTable.Get(-1558476463)] != null)
    {
      long num;
      try
      {
        num = long.Parse(response.Headers[StringTable.Get(-1558476463)], NumberStyles.Integer, CultureInfo.InvariantCulture);
      }
      catch (Exception exception)
      {
        // A header value that does not parse is logged, and the same exception goes on to the
        // caller.
        Log.WriteDebug(exception);
        throw;
      }
      return num;
    }

    // -1 means the length is unknown.
    return -1L;
  }

  /// <summary>
  /// The header that carries the MAC of the request body.
  /// </summary>
  internal const string MacHeader = "X-Mac";

  private readonly string baseUrl;
  private readonly Encoding encoding;
  private readonly GameDescriptor game;
  private string contentType;
  private string messageName;
  private string requestId;
  /// <summary>
  /// Set through SetTimeout or Timeout; only positive values reach the web request.
  /// </summary>
  private int timeout;
  private object tag;
  private NetworkCredential credential;
  /// <summary>
  /// The request under way, or null. It is shared by the request thread, the async callbacks and
  /// CancelRequest, which is why it is changed through Interlocked.
  /// </summary>
  private HttpWebRequest currentRequest;
  /// <summary>
  /// Written by every Request, so elapsed times always refer to the latest request.
  /// </summary>
  private DateTime lastRequestTime;
  /// <summary>
  /// Raised only for the request that is still current when its reply is handled.
  /// </summary>
  private EventHandler<HttpResponse> requestCompleted;
  private EventHandler<HttpResponse> requestFailed;

  /// <summary>
  /// A client for one address. The body is encoded with encoding (UTF-8 when null) and signed
  /// with the secret of game.
  /// </summary>
  public HttpRequestClient(string url, Encoding encoding, string contentType, GameDescriptor game)
  {
    this.baseUrl = url;
    this.encoding = encoding ?? Encoding.UTF8;
    this.contentType = contentType;
    this.game = game;
  }

  private HttpWebRequest CreateWebRequest(string url, string method, DateTime now, string mac)
  {
    // The Date header carries the same time that is stored as lastRequestTime. The MAC header is
    // added only when a MAC was computed. Recording the request here is what makes Request refuse
    // the next one until it ends.
    HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(url);
    webRequest.Method = method;
    webRequest.Date = now;
    if (mac != null)
    {
      webRequest.Headers[MacHeader] = mac;
    }
    this.currentRequest = webRequest;
    return webRequest;
  }

  /// <summary>
  /// HMAC-SHA256 of the body bytes (the first length bytes; none for a request without a body),
  /// keyed with the UTF-8 bytes of the game's secret, as Base64. Without a secret there is no MAC.
  /// </summary>
  private string CalculateMacForData(byte[] data, int length)
  {
    // With no game, or a game with an empty secret, this returns null and the request goes out
    // without a MAC header.
    if (game == null || string.IsNullOrEmpty(game.GetSecret()))
    {
      return null;
    }
    using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(game.GetSecret())))
    {
      // Example: with 10 data bytes and a length of 4, only the first 4 bytes are hashed. Null
      // data hashes zero bytes.
      byte[] hash = hmac.ComputeHash(data ?? new byte[0], 0, data != null ? length : 0);
      return Convert.ToBase64String(hash);
    }
  }

  /// <summary>
  /// Sets what the caller configured: content type, the message name (SetMessageName) and request id
  /// (SetRequestId) under the envelope's own type and id keys, credentials and timeout.
  /// </summary>
  private void SetupWebRequest(HttpWebRequest webRequest)
  {
    if (!string.IsNullOrEmpty(contentType))
    {
      webRequest.ContentType = contentType;
    }
    if (!string.IsNullOrEmpty(messageName))
    {
      webRequest.Headers[StringTable.Get(-1558472077)] = messageName;
    }
    if (!string.IsNullOrEmpty(requestId))
    {
      webRequest.Headers[StringTable.Get(-1558472257)] = requestId;
    }
    if (credential != null)
    {
      webRequest.Credentials = credential;
      // With PreAuthenticate false, the credentials are sent only after the server challenges the
      // request.
      webRequest.PreAuthenticate = false;
    }
    // Zero or a negative value leaves the platform's default timeout in place.
    if (timeout > 0)
    {
      webRequest.Timeout = timeout;
    }
  }

  /// <summary>
  /// Writes the body. Returns true when that failed; the failure has then been reported.
  /// </summary>
  private bool WritePostData(HttpWebRequest webRequest, IAsyncResult asyncResult, byte[] postBytes, int postBytesLength)
  {
    try
    {
      // A blocking send opens the stream directly, and an async send ends the Begin call.
      // Disposing the stream completes the body.
      using (Stream stream = asyncResult == null ? webRequest.GetRequestStream() : webRequest.EndGetRequestStream(asyncResult))
      {
        stream.Write(postBytes, 0, postBytesLength);
      }
      return false;
    }
    catch (WebException exception)
    {
      if (exception.Status != WebExceptionStatus.RequestCanceled)
      {
        // Any reply carried by the exception is processed in the default format. A cancellation
        // reports nothing but still returns true, so the caller stops.
        this.HandleResponse(webRequest, (HttpWebResponse) exception.Response, BodyFormat.Default, exception);
      }
      return true;
    }
    catch (Exception exception)
    {
      this.HandleResponse(webRequest, null, BodyFormat.Default, exception);
      return true;
    }
  }

  private HttpWebResponse Fire(HttpWebRequest webRequest)
  {
    return (HttpWebResponse) webRequest.GetResponse();
  }

  private void OnResponse(IAsyncResult asyncResult)
  {
    RequestState state = (RequestState) asyncResult.AsyncState;
    HttpWebRequest webRequest = state.GetRequest();
    HttpWebResponse response;
    try
    {
      // EndGetResponse rethrows what the async request met, so the catches below sort it like the
      // blocking path does.
      response = (HttpWebResponse) webRequest.EndGetResponse(asyncResult);
    }
    catch (WebException exception)
    {
      if (exception.Status != WebExceptionStatus.RequestCanceled)
      {
        this.HandleResponse(webRequest, (HttpWebResponse) exception.Response, state.GetFormat(), exception);
      }
      return;
    }
    catch (Exception exception)
    {
      this.HandleResponse(webRequest, null, state.GetFormat(), exception);
      return;
    }
    this.HandleResponse(webRequest, response, state.GetFormat(), null);
  }

  /// <summary>
  /// A reply is processed by its status; no reply at all is a connection failure, reported as
  /// 503 ServiceUnavailable with the exception's message. The request is over afterwards.
  /// </summary>
  private void HandleResponse(HttpWebRequest webRequest, HttpWebResponse response, BodyFormat format, Exception exception)
  {
    try
    {
      if (response != null)
      {
        this.ProcessResponse(webRequest, response, format);
      }
      else
      {
        this.ReportFailure(webRequest, HttpStatusCode.ServiceUnavailable, exception != null ? exception.Message : HttpStatusCode.ServiceUnavailable.ToString());
      }
    }
    finally
    {
      // CompareExchange clears the field only if it still holds this request, so a newer request
      // started after a cancel keeps its slot.
      Interlocked.CompareExchange<HttpWebRequest>(ref this.currentRequest, null, webRequest);
      if (response != null)
      {
        // The response is closed after the handlers ran. The default-format stream they received
        // is an in-memory copy and stays readable.
        response.Close();
      }
    }
  }

  private static bool IsErrorStatus(HttpStatusCode statusCode)
  {
    // Example: 199 and 300 count as errors, while 200 and 299 do not.
    return (int) statusCode < 200 || (int) statusCode > 299;
  }

  private bool IsCurrentRequest(HttpWebRequest webRequest)
  {
    return webRequest != null && object.ReferenceEquals(this.currentRequest, webRequest);
  }

  private DateTime GetRequestStartTime(HttpWebRequest webRequest)
  {
    // The argument is ignored; the result is always the start time of the latest request.
    return lastRequestTime;
  }

  /// <summary>
  /// Reads the whole body into memory first, so that a reader may go back to its start, then
  /// hands it on as the format asks: bytes, text, or the buffered stream.
  /// </summary>
  private void ReadResponse(HttpWebResponse response, BodyFormat format, out string text, out byte[] bytes, out Stream stream)
  {
    text = null;
    bytes = null;
    stream = null;
    // The whole reply is copied into memory before any decoding. This lets the response be closed
    // afterwards and lets a failed decrypting read start over.
    MemoryStream buffer = new BufferedBody();
    using (Stream responseStream = response.GetResponseStream())
    {
      if (responseStream != null)
      {
        responseStream.CopyTo(buffer);
      }
    }
    buffer.Position = 0L;
    switch (format)
    {
      case BodyFormat.Binary:
        // The buffer length is cast to int, so the whole body is requested as one array.
        bytes = ReadBody(buffer, (int) buffer.Length);
        break;
      case BodyFormat.String:
        // The text is decoded with the reply's charset when it is known, otherwise with the
        // client's encoding.
        text = ReadBody(buffer, buffer.Length, GetResponseEncoding(response));
        break;
      default:
        // The buffer itself is handed over, already rewound to position 0.
        stream = buffer;
        break;
    }
  }

  private Encoding GetResponseEncoding(HttpWebResponse response)
  {
    try
    {
      // An unknown charset name makes GetEncoding throw ArgumentException. That exception is
      // swallowed, and the client's encoding is used instead.
      if (!string.IsNullOrEmpty(response.CharacterSet))
      {
        return Encoding.GetEncoding(response.CharacterSet);
      }
    }
    catch (ArgumentException)
    {
    }
    return encoding;
  }

  /// <summary>
  /// EncryptedHttpClient overrides both ReadBody methods to decrypt first and calls these as its
  /// plain fallback.
  /// </summary>
  protected virtual byte[] ReadBody(Stream stream, int length)
  {
    if ((stream == null) || !stream.CanRead)
    {
      return null;
    }
    // Disposing the reader would close the stream, but BufferedBody ignores Dispose.
    using (BinaryReader reader = new BinaryReader(stream))
    {
      return ReadBytes(reader, length);
    }
  }

  protected virtual string ReadBody(Stream stream, long length, Encoding encoding)
  {
    if ((stream == null) || !stream.CanRead)
    {
      return null;
    }
    // A null encoding falls back to the client's encoding, which is UTF-8 when none was given.
    using (StreamReader reader = new StreamReader(stream, encoding ?? this.encoding))
    {
      return ReadString(reader, length);
    }
  }

  /// <summary>
  /// Reads up to length bytes; a negative length reads to the end.
  /// </summary>
  protected static byte[] ReadBytes(BinaryReader reader, int length)
  {
    // Example: a length of 0 returns an empty array, and -1 copies everything left in the stream.
    if (length >= 0)
    {
      return reader.ReadBytes(length);
    }
    using (MemoryStream output = new MemoryStream())
    {
      reader.BaseStream.CopyTo(output);
      return output.ToArray();
    }
  }

  /// <summary>
  /// Reads the text to its end: length counts bytes, not characters, so it cannot bound the text.
  /// </summary>
  protected static string ReadString(StreamReader reader, long length)
  {
    return reader.ReadToEnd();
  }

  #region IImageUploader

  public void AddCompletedHandler(EventHandler<HttpResponse> handler)
  {
    // Handlers are kept in plain delegate fields with no lock.
    this.requestCompleted += handler;
  }

  public void RemoveCompletedHandler(EventHandler<HttpResponse> handler)
  {
    this.requestCompleted -= handler;
  }

  public void AddFailedHandler(EventHandler<HttpResponse> handler)
  {
    this.requestFailed += handler;
  }

  public void RemoveFailedHandler(EventHandler<HttpResponse> handler)
  {
    this.requestFailed -= handler;
  }

  // Send sends and handles the reply before it returns; SendAsync sends in the background.
  // The first argument is the HTTP method; the address is the one the client was made for.

  public void Send(string method, string body)
  {
    this.Send(method, body, null, BodyFormat.Default);
  }

  public void Send(string method)
  {
    this.Send(method, BodyFormat.Default);
  }

  public void Send(string method, BodyFormat format)
  {
    // Sends no body: the request still gets a MAC over zero bytes when the game has a secret.
    this.Send(method, string.Empty, null, 0, null, false, format);
  }

  public void Send(string method, byte[] data, string contentType, BodyFormat format)
  {
    this.Send(method, string.Empty, data, data != null ? data.Length : 0, contentType, false, format);
  }

  public void Send(string method, byte[] data, int length, string contentType, BodyFormat format)
  {
    this.Send(method, string.Empty, data, length, contentType, false, format);
  }

  public void Send(string method, string body, string contentType, BodyFormat format)
  {
    // A null body is sent as an empty string, which encodes to zero bytes, so no body is written.
    byte[] data = this.encoding.GetBytes(body ?? string.Empty);
    this.Send(method, body ?? string.Empty, data, data.Length, contentType, false, format);
  }

  public void SendAsync(string method, BodyFormat format)
  {
    this.Send(method, string.Empty, null, 0, null, true, format);
  }

  public void SendAsync(string method, byte[] data, string contentType, BodyFormat format)
  {
    this.Send(method, string.Empty, data, data != null ? data.Length : 0, contentType, true, format);
  }

  public void SendAsync(string method, byte[] data, int length, string contentType, BodyFormat format)
  {
    this.Send(method, string.Empty, data, length, contentType, true, format);
  }

  public void SendAsync(string method, string body, string contentType, BodyFormat format)
  {
    byte[] data = this.encoding.GetBytes(body ?? string.Empty);
    this.Send(method, body ?? string.Empty, data, data.Length, contentType, true, format);
  }

  private void Send(string method, string postString, byte[] data, int length, string type, bool isAsync, BodyFormat format)
  {
    // A given content type replaces the client's own content type, for this request and for later
    // ones.
    if (type != null)
    {
      this.contentType = type;
    }
    // A null url means the request goes to the base address alone.
    this.Request(null, postString, data, length, method, isAsync, format);
  }

  public void SetTimeout(int timeout)
  {
    this.Timeout = timeout;
  }

  public void SetCredential(NetworkCredential credential)
  {
    this.NetworkCredential = credential;
  }

  /// <summary>
  /// Sets the content type of the request body; GetContentType() reads it back.
  /// </summary>
  public void SetContentType(string value)
  {
    this.contentType = value;
  }

  public void SetTag(object state)
  {
    this.Tag = state;
  }

  public string GetContentType()
  {
    return this.contentType;
  }

  /// <summary>
  /// The name of the message sent, carried in the envelope's type header.
  /// </summary>
  public void SetMessageName(string value)
  {
    this.messageName = value;
  }

  public string GetMessageName()
  {
    return this.messageName;
  }

  /// <summary>
  /// The id of the request sent, carried in the envelope's id header.
  /// </summary>
  public void SetRequestId(string value)
  {
    this.requestId = value;
  }

  /// <summary>
  /// Milliseconds to wait for the reply; zero or less keeps the platform's default.
  /// </summary>
  public int Timeout
  {
    get { return this.timeout; }
    set { this.timeout = value; }
  }

  public object Tag
  {
    get { return this.tag; }
    set { this.tag = value; }
  }

  public NetworkCredential NetworkCredential
  {
    get { return this.credential; }
    set { this.credential = value; }
  }

  public void Cancel()
  {
    this.CancelRequest();
  }

  #endregion

  /// <summary>
  /// The body held in memory. Closing a reader over it leaves it open, so that a reader that
  /// failed (a reply that does not decrypt) can go back to the start and read it again.
  /// </summary>
  private sealed class BufferedBody : MemoryStream
  {
    /// <summary>
    /// The base Dispose is not called, so a reader closing this stream leaves it readable.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    }
  }

  /// <summary>
  /// What an asynchronous request carries from one callback to the next.
  /// </summary>
  private sealed class RequestState
  {
    /// <summary>
    /// Each field is fixed at Request time and read back by OnRequestStream and OnResponse.
    /// </summary>
    private readonly HttpWebRequest request;
    private readonly string postString;
    private readonly byte[] postBytes;
    private readonly int postBytesLength;
    private readonly BodyFormat format;

    public RequestState(HttpWebRequest request, string postString, byte[] postBytes, int postBytesLength, BodyFormat format)
    {
      this.request = request;
      this.postString = postString;
      this.postBytes = postBytes;
      this.postBytesLength = postBytesLength;
      this.format = format;
    }

    public HttpWebRequest GetRequest()
    {
      return request;
    }

    public string GetPostString()
    {
      return postString;
    }

    public byte[] GetPostBytes()
    {
      return postBytes;
    }

    public int GetPostBytesLength()
    {
      return postBytesLength;
    }

    public BodyFormat GetFormat()
    {
      return format;
    }
  }
}
