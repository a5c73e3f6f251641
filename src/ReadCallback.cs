using System.IO;

/// <summary>
/// Reads the decrypted text of a stored file; returns whether it was read.
/// </summary>
internal delegate bool ReadCallback(TextReader reader);
