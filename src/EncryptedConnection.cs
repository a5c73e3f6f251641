/*
 * Reads response payloads through a decryptor built from _Algorithm, with _Key used as both key
 * and IV. If decryption throws a CryptographicException, it falls back to the base class's reading
 * of the same stream. Both overrides wrap the caller's stream in a CryptoStream that leaves it
 * open, so after a failure the stream can be rewound and read again as plain data.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed class EncryptedConnection : SocialHttpConnection
{
    protected override Byte[] ReadDecryptedBytes(Stream stream, Int32 count)
    {
        try
        {
            using (ICryptoTransform decryptor = _Algorithm.CreateDecryptor(_Key, _Key))
            {
                // The final true keeps the underlying stream open when the CryptoStream is
                // disposed; the fallback in the catch block depends on that, since it rewinds and
                // rereads the same stream.
                using (CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read, true))
                {
                    using (BinaryReader reader = new BinaryReader(cryptoStream))
                    {
                        return SocialHttpConnection.ReadBytes(reader, count);
                    }
                }
            }
        }
        catch (CryptographicException exception)
        {
            TraceLog.WriteDebugException(exception);
            // Setting Position needs a seekable stream; bytes already consumed by the failed
            // decryption are read again from the start by the base implementation.
            stream.Position = 0;
            return base.ReadDecryptedBytes(stream, count);
        }
    }

    protected override String ReadDecryptedText(Stream stream, Int64 length, Encoding encoding)
    {
        try
        {
            using (ICryptoTransform decryptor = _Algorithm.CreateDecryptor(_Key, _Key))
            {
                using (CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read, true))
                {
                    using (StreamReader reader = new StreamReader(cryptoStream, encoding))
                    {
                        return SocialHttpConnection.ReadText(reader, length);
                    }
                }
            }
        }
        catch (CryptographicException exception)
        {
            TraceLog.WriteDebugException(exception);
            stream.Position = 0;
            return base.ReadDecryptedText(stream, length, encoding);
        }
    }
}
