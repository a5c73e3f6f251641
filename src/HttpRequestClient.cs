#define TRACE

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Threading;

internal partial class HttpRequestClient : IImageUploader
{
  private void Request(string url, string postString, byte[] postBytes, int postBytesLength, string method, bool isAsync, BodyFormat format)
  {
    if (postString == null)
    {
      throw new ArgumentOutOfRangeException(StringTable.Get(-1558473259));
    }
    if (currentRequest != null)
    {
      throw new InvalidOperationException(StringTable.Get(-1558476241));
    }
    if (!(method == StringTable.Get(-1558470718)) && (method != StringTable.Get(-1558476183)) && (method != StringTable.Get(-1558476161)) && (method != StringTable.Get(-1558476224)))
    {
      throw new InvalidOperationException(StringTable.Get(-1558476202));
    }
    if ((postBytes != null) && (postBytesLength > postBytes.Length))
    {
      throw new ArgumentOutOfRangeException(StringTable.Get(-1558476154));
    }

    DateTime now = DateTime.Now;
    string requestUrl = string.IsNullOrEmpty(url) ? baseUrl : baseUrl + url;
    HttpWebRequest webRequest = this.CreateWebRequest(requestUrl, method, now, this.CalculateMacForData(postBytes, postBytesLength));
    this.SetupWebRequest(webRequest);
    lastRequestTime = now;
    if (isAsync)
    {
      RequestState asyncState = new RequestState(webRequest, postString, postBytes, postBytesLength, format);
      if ((postBytes != null) && (postBytes.Length > 0) && (postBytesLength > 0))
      {
        webRequest.BeginGetRequestStream(new AsyncCallback(this.OnRequestStream), asyncState);
      }
      else
      {
        CultureInfo invariantCulture = CultureInfo.InvariantCulture;
        string strFormat = StringTable.Get(-1558476137);
        object[] args = new object[2];
        args[0] = now;
        args[1] = webRequest.RequestUri.AbsoluteUri;
        Log.Debug(string.Format(invariantCulture, strFormat, args));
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
        CultureInfo binariCulture = CultureInfo.InvariantCulture;
        string binaryStrFormat = StringTable.Get(-1558476038);
        object[] binaryArgs = new object[4];
        binaryArgs[0] = postString.Length;
        binaryArgs[1] = now;
        binaryArgs[2] = webRequest.RequestUri.AbsoluteUri;
        binaryArgs[3] = Download();
        Log.Debug(string.Format(binariCulture, binaryStrFormat, binaryArgs));
        Trace2(Download(), postString);
        if (this.WritePostData(webRequest, null, postBytes, postBytesLength))
        {
          return;
        }
      }
      else
      {
        CultureInfo nonBinariCulture = CultureInfo.InvariantCulture;
        string nonBinaryStrFormat = StringTable.Get(-1558476137);
        object[] args = new object[2];
        args[0] = now;
        args[1] = webRequest.RequestUri.AbsoluteUri;
        Log.Debug(string.Format(nonBinariCulture, nonBinaryStrFormat, args));
      }

      bool flag = true;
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
        flag = exc7.Status != WebExceptionStatus.RequestCanceled;
        response = (HttpWebResponse) exc7.Response;
        exception = exc7;
      }

      if (flag)
      {
        this.HandleResponse(webRequest, response, format, exception);
      }
    }
  }

  [Conditional("TRACE")]
  private static void Trace2(string s, string msg)
  {
    if (string.IsNullOrEmpty(msg))
    {
      return;
    }
    string str = StringTable.Get(-1558474070) + StringTable.Get(-1558475975) + (string.IsNullOrEmpty(s) ? string.Empty : StringTable.Get(-1558476004)) + s;

    Log.Write(str, msg);
  }

  [Conditional("TRACE")]
  private static void Trace(string s, string msg, bool isBinary)
  {
    if (!isBinary && string.IsNullOrEmpty(msg))
    {
      return;
    }
    string str = StringTable.Get(-1558474070)
      + StringTable.Get(-1558475932) +
      (string.IsNullOrEmpty(s) ? string.Empty : StringTable.Get(-1558476004)) + s;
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
    HttpWebRequest httpWebRequest = Interlocked.Exchange<HttpWebRequest>(ref this.currentRequest, null);
    if (httpWebRequest != null)
    {
      Log.Debug(StringTable.Get(-1558475940));
      httpWebRequest.Abort();
    }
  }

  private void OnRequestStream(IAsyncResult asyncResult)
  {
    RequestState state = (RequestState) asyncResult.AsyncState;
    if ((state == null) || (state.GetPostBytes() == null) || (state.GetPostBytes().Length == 0) || (state.GetPostBytesLength() == 0))
    {
      throw new InvalidOperationException(StringTable.Get(-1558475855));
    }

    HttpWebRequest webRequest = state.GetRequest();
    string postSecretString = state.GetPostSecretString();

    DateTime now = DateTime.Now;
    if (this.WritePostData(webRequest, asyncResult, state.GetPostBytes(), state.GetPostBytesLength()))
    {
      return;
    }

    CultureInfo invariantCulture = CultureInfo.InvariantCulture;
    string strFormat = StringTable.Get(-1558476038);
    object[] args = new object[4];
    args[0] = (postSecretString != null) ? postSecretString.Length : 0;
    args[1] = now;
    args[2] = webRequest.RequestUri.AbsoluteUri;
    args[3] = Download();
    Log.Debug(string.Format(invariantCulture, strFormat, args));
    Trace2(Download(), postSecretString);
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
    string text = string.IsNullOrEmpty(response.StatusDescription) ? statusCode.ToString() : response.StatusDescription;
    string postString;
    byte[] postData;
    Stream responseStream;

    if (IsErrorStatus(statusCode))
    {
      CultureInfo invCulture = CultureInfo.InvariantCulture;
      string statusStr = StringTable.Get(-1558475877);
      object[] args = new object[7];
      args[0] = GetContentLength(response);
      args[1] = DateTime.Now;
      args[2] = (DateTime.Now - GetRequestStartTime(request)).TotalSeconds;
      args[3] = statusCode;
      args[4] = (int) statusCode;
      args[5] = text;
      args[6] = string.IsNullOrEmpty(response.ContentType) ? StringTable.Get(-1558476789) : response.ContentType;
      Log.Debug(string.Format(invCulture, statusStr, args));

      try
      {
        ReadResponse(response, format, out postString, out postData, out responseStream);
        Trace(response.ContentType, postString, (postData != null) || (responseStream != null));
      }
      catch
      {
        postString = null;
        postData = null;
        responseStream = null;
      }

      if (IsCurrentRequest(request))
      {
        EventDispatch.Raise<HttpResponse>(requestFailed, this, new HttpResponse(this, statusCode, text, postString, postData, responseStream));
        return;
      }
      Log.Debug(StringTable.Get(-1558476690));
      return;
    }

    try
    {
      ReadResponse(response, format, out postString, out postData, out responseStream);
      long length = postString != null ? postString.Length : (postData != null ? postData.Length : GetContentLength(response));

      CultureInfo invCulture = CultureInfo.InvariantCulture;
      string failureStr = StringTable.Get(-1558475877);
      object[] args2 = new object[7];
      args2[0] = length;
      args2[1] = DateTime.Now;
      args2[2] = (DateTime.Now - GetRequestStartTime(request)).TotalSeconds;
      args2[3] = statusCode;
      args2[4] = (int) statusCode;
      args2[5] = text;
      args2[6] = string.IsNullOrEmpty(response.ContentType) ? StringTable.Get(-1558476789) : response.ContentType;
      Log.Debug(string.Format(invCulture, failureStr, args2));

      Trace(response.ContentType, postString, (postData != null) || (responseStream != null));
    }
    catch (Exception ex)
    {
      Log.Debug(string.Format(StringTable.Get(-1558476639), ex.Message));
      if (IsCurrentRequest(request))
      {
        EventDispatch.Raise<HttpResponse>(requestFailed, this, new HttpResponse(this, statusCode, text));
      }
      else
      {
        Log.Debug(StringTable.Get(-1558476690));
      }

      return;
    }

    if (IsCurrentRequest(request))
    {
      EventDispatch.Raise<HttpResponse>(requestCompleted, this, new HttpResponse(this, statusCode, text, postString, postData, responseStream));
      return;
    }
    Log.Debug(StringTable.Get(-1558476690));
  }

  private void ReportFailure(HttpWebRequest request, HttpStatusCode statusCode, string description)
  {
    if (IsCurrentRequest(request))
    {
      CultureInfo invCulture = CultureInfo.InvariantCulture;
      string s = StringTable.Get(-1558476659);
      object[] args = new object[2];
      args[0] = DateTime.Now;
      args[1] = (DateTime.Now - GetRequestStartTime(request)).TotalSeconds;
      Log.Debug(string.Format(invCulture, s, args));
      EventDispatch.Raise<HttpResponse>(requestFailed, this, new HttpResponse(this, statusCode, description));
    }
    else
    {
      Log.Debug(StringTable.Get(-1558476539));
    }
  }

  private static long GetContentLength(HttpWebResponse response)
  {
    if (response == null)
    {
      throw new ArgumentNullException(StringTable.Get(-1558476466));
    }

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
        Log.Debug(exception);
        throw;
      }
      return num;
    }

    return -1L;
  }
}
