using System;

/// <summary>
/// Parses a reply body as JSON. An empty body gives null; a body that is not JSON throws
/// RequestException.
/// </summary>
internal static class ResponseParser
{
	public static IJsonValue Parse(string content)
	{
		if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(content.Trim()))
		{
			return null;
		}
		try
		{
			return JsonText.Parse(content);
		}
		catch (Exception exception)
		{
			throw new RequestException(exception.Message, exception);
		}
	}
}
