using System.Collections.Generic;

namespace Pridavex.GarneMex.API {

  /// <summary>
  /// Game metadata handed to ConfigurationBuilder.SetOption under the "Metadata" option name, as
  /// named values. GetOption("Metadata", ...) gives the same instance back.
  /// </summary>
  public sealed class GameOptions : Dictionary<string, object> {
  }
}
