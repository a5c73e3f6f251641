using System;

namespace Pridavex.GarneMex.API {

  /// <summary>
  /// A service provider that also takes an argument for the service it creates, and typed
  /// shortcuts for request controllers.
  /// </summary>
  public interface IServiceProviderExt : IServiceProvider {

    /// <summary>
    /// Gets the service of the given type, created with arg (for example the PaymentMethod of a
    /// payment provider controller, or the category of a log provider). Null for an unknown type.
    /// </summary>
    object GetService(Type serviceType, object arg);

    /// <summary>
    /// Gets the request controller of the given type, or null.
    /// </summary>
    TController GetService<TController>() where TController : class, IRequestController;

    /// <summary>
    /// Gets the request controller of the given type created with arg, or null.
    /// </summary>
    TController GetService<TController>(object arg) where TController : class, IRequestController;
  }
}
