using System.IO;

/// <summary>
/// Writes the text of a stored file, which is encrypted as it is written.
/// </summary>
internal delegate void WriteCallback(TextWriter writer);
