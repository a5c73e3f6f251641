namespace Pridavex.GarneMex.API.Model {

  using System;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// Represents the event object for the exception event selector. This event is raised when an unexpected exception occured during a request launch.
  /// </summary>
  public sealed class UnexpectedExceptionEventArgs : EventArgs {

    private PridavexClient _client;
    private IRequestController _controller;
    private Exception _exception;

    /// <summary>
    /// Gets the current client.
    /// </summary>
    public PridavexClient Client {
      get { return _client; }
    }

    private void SetClient(PridavexClient value) {
      _client = value;
    }

    /// <summary>
    /// Gets the current controller.
    /// </summary>
    public IRequestController Controller {
      get { return _controller; }
    }

    private void SetController(IRequestController value) {
      _controller = value;
    }

    /// <summary>
    /// Gets the exception.
    /// </summary>
    public Exception Exception {
      get { return _exception; }
    }

    private void SetException(Exception value) {
      _exception = value;
    }

    /// <summary>
    /// Client and exception are required, while the controller may be null when no controller was
    /// involved.
    /// </summary>
    internal UnexpectedExceptionEventArgs(PridavexClient client, IRequestController controller, Exception exception) {
      if (client == null) {
        throw new ArgumentNullException("client");
      }
      if (exception == null) {
        throw new ArgumentNullException("exception");
      }
      SetClient(client);
      SetController(controller);
      SetException(exception);
    }
  }
}
