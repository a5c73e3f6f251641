using System;

namespace Pridavex.GarneMex.API {

  public static class Constants {

    /// <summary>
    /// Int32.MinValue marks no mode; rank zero marks no rank.
    /// </summary>
    public const int InvalidMode = Int32.MinValue;
    public const ulong InvalidRank = 0;
    public const int DefaultRangeLength = 25;
  }
}
