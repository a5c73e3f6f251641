using System;
using System.Text;

/// <summary>
/// URL encoding for the OAuth steps of social sign-in.
/// </summary>
internal static class UrlEncoder
{
	private const string Unreserved = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-._~";

	/// <summary>
	/// Encodes a value for a URL query; null gives an empty string.
	/// </summary>
	public static string Encode(string value)
	{
		return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
	}

	/// <summary>
	/// OAuth 1.0 percent-encoding (RFC 3986): every UTF-8 byte outside the unreserved characters
	/// becomes %XX with upper-case hex digits. Null gives an empty string.
	/// </summary>
	public static string Escape(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return string.Empty;
		}
		StringBuilder result = new StringBuilder(value.Length * 3);
		foreach (byte b in Encoding.UTF8.GetBytes(value))
		{
			if (b < 128 && Unreserved.IndexOf((char)b) >= 0)
			{
				result.Append((char)b);
			}
			else
			{
				result.Append('%').Append(b.ToString("X2"));
			}
		}
		return result.ToString();
	}
}
