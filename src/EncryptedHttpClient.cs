/*
 * Decrypts reply bodies before the base client reads them. Both ReadBody overrides wrap the
 * buffered reply in an AES CryptoStream and pass it to the base's ReadBytes or ReadString. When
 * decryption fails, the error is logged and a seekable stream is rewound and read again through
 * the base as plain bytes or text; otherwise null is returned.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed partial class EncryptedHttpClient : HttpRequestClient
{
  /// <summary>
  /// One AES instance serves every reply; each read asks it for a fresh decryptor built from the
  /// stored key.
  /// </summary>
  private readonly SymmetricAlgorithm algorithm;
  private readonly byte[] key;

  /// <summary>
  /// A client whose replies come encrypted with AES under key, the key serving as the IV too.
  /// A reply that does not decrypt is read as plain text.
  /// </summary>
  public EncryptedHttpClient(string url, Encoding encoding, string contentType, GameDescriptor game, byte[] key)
    : base(url, encoding, contentType, game)
  {
    if (key == null)
    {
      throw new ArgumentNullException("key");
    }
    this.algorithm = Aes.Create();
    this.key = key;
  }

  protected override byte[] ReadBody(Stream stream, int length)
  {
    try
    {
      if ((stream == null) || !stream.CanRead)
      {
        return null;
      }
      ICryptoTransform transform = this.algorithm.CreateDecryptor(this.key, this.key);
      using (transform)
      {
        // leaveOpen is true, so disposing the CryptoStream leaves the reply stream open for the
        // plain read below.
        using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Read, true))
        {
          using (BinaryReader reader = new BinaryReader(cs))
          {
            return ReadBytes(reader, length);
          }
        }
      }
    }
    catch (CryptographicException exception)
    {
      Log.WriteError(exception);
      if ((stream != null) && stream.CanSeek)
      {
        // ReadResponse passes a seekable in-memory buffer whose Dispose does nothing, so rewinding
        // here reads the same reply again from its first byte.
        stream.Position = 0L;
        return base.ReadBody(stream, length);
      }
      return null;
    }
  }

  protected override string ReadBody(Stream stream, long length, Encoding encoding)
  {
    try
    {
      if ((stream == null) || !stream.CanRead)
      {
        return null;
      }
      ICryptoTransform transform = this.algorithm.CreateDecryptor(this.key, this.key);
      using (transform)
      {
        using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Read, true))
        {
          using (StreamReader reader = new StreamReader(cs, encoding))
          {
            return ReadString(reader, length);
          }
        }
      }
    }
    catch (CryptographicException exception)
    {
      Log.WriteError(exception);
      if ((stream != null) && stream.CanSeek)
      {
        stream.Position = 0L;
        return base.ReadBody(stream, length, encoding);
      }
      return null;
    }
    catch (Exception exception)
    {
      Log.WriteError(exception);
      return null;
    }
  }
}
