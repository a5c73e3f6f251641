using System;

namespace Pridavex.GarneMex.API {

  /// <summary>
  /// Marshals callbacks and event notifications to the thread the game wants them on.
  /// </summary>
  /// <remarks>
  /// The client raises every event through the dispatcher it was configured with
  /// (ConfigurationBuilder.SetDispatcher or PridavexClient.UpdateDispatcher). An implementation
  /// runs the callback either at once on the calling thread or later on its own thread.
  /// </remarks>
  public interface IEventDispatcher {

    /// <summary>
    /// Runs a callback without arguments.
    /// </summary>
    void Invoke(ActionCallback callback);

    /// <summary>
    /// Runs action with callback as its argument.
    /// </summary>
    void Invoke<T>(T callback, Action<T> action);

    /// <summary>
    /// Raises eventHandler with the given sender and arguments. A null handler (an event nobody
    /// subscribed to) is ignored.
    /// </summary>
    void Invoke<T>(EventHandler<T> eventHandler, object sender, T eventArgs) where T : EventArgs;
  }
}
