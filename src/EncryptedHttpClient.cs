using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed partial class EncryptedHttpClient : HttpRequestClient
{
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
        using (CryptoStream cs = new CryptoStream(stream, transform, CryptoStreamMode.Read))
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
      Log.Error(exception);
      if ((stream != null) && stream.CanSeek)
      {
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
      ICryptoTransform transform2 = this.algorithm.CreateDecryptor(this.key, this.key);
      using (transform2)
      {
        using (CryptoStream cs = new CryptoStream(stream, transform2, CryptoStreamMode.Read))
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
      Log.Error(exception);
      if ((stream != null) && stream.CanSeek)
      {
        stream.Position = 0L;
        return base.ReadBody(stream, length, encoding);
      }
      return null;
    }
    catch (Exception exception2)
    {
      Log.Error(exception2);
      return null;
    }
  }
}
