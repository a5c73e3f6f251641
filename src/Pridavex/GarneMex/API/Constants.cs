using System;

namespace Pridavex.GarneMex.API {

  public static class Constants {

    /// <summary>
    /// Int32.MinValue marks no mode; rank zero marks no rank.
    /// </summary>
    public const int InvalidMode = Int32.MinValue;
    public const ulong InvalidRank = 0;
    public const int DefaultRangeLength = 25;

    /// <summary>
    /// The version of this library (PridavexClient.ApiVersion parses it) and the platform it is
    /// built for.
    /// </summary>
    public const string ClientVersion = "2.0.0";
    public const string ClientPlatform = "XNA";

    // Messages and parameter names of the exceptions and errors PridavexClient raises.
    internal const string ClientGameIdMissing = "The configuration has no game ID; the client cannot start without one.";
    internal const string ClientGameSecretMissing = "The configuration has no game secret; the client cannot start without one.";
    internal const string ClientPaymentProviderMissing = "The payment method has no payment provider.";
    internal const string ClientPaymentProviderNotSupported = "The payment provider of this payment method is not supported.";
    internal const string DispatcherParameterName = "dispatcher";
    internal const string ClientCircularReference = "A PridavexClient cannot be its own dispatcher.";
    internal const string ClientHasBeenDisposed = "The PridavexClient has been disposed.";
    internal const string ClientRegistrationFailed = "Registering the device failed.";
    internal const string ClientConnectionLost = "The connection to the server was lost.";
  }
}
