using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API {

  /// <summary>
  /// Creates plain HTTP requests (for example for images) through the client's request endpoint.
  /// PridavexClient.GetService(typeof(IHttpProvider)) returns the session, which implements it.
  /// </summary>
  public interface IHttpProvider {

    /// <summary>
    /// Creates a request whose answer is read as bytes.
    /// </summary>
    HttpRequest CreateBinaryRequest(string url);

    /// <summary>
    /// Creates a request whose answer is read as text.
    /// </summary>
    HttpRequest CreateStringRequest(string url);
  }
}
