using System.IO;

/// <summary>
/// A record that writes itself as text into its encrypted file (EncryptedFileStore.SaveRecord).
/// </summary>
internal abstract class StoredRecord
{
	internal abstract void Write(TextWriter writer);
}
