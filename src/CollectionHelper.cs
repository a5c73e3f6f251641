using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Pridavex.GarneMex.API.Model;

internal static partial class CollectionHelper
{
	/// <summary>
	/// Reads users from JSON text: either a bare array of users or an object that holds the array
	/// under key. Empty content gives an empty list; anything else throws FormatException.
	/// </summary>
	public static IList FromJson(string content, string key)
	{
		List<User> users = new List<User>();
		if (string.IsNullOrEmpty(content))
		{
			return users;
		}
		IJsonValue body = JsonText.Parse(content);
		IJsonValue list = body.IsArray() ? body : body[key, (IJsonValue)null];
		if (list == null || !list.IsArray())
		{
			throw new FormatException(key);
		}
		foreach (IJsonValue item in list.ArrayItems)
		{
			users.Add(new User(item, false));
		}
		return users;
	}

	/// <summary>
	/// Returns the text of the element the reader is on and leaves the reader on that text, so the
	/// element's end tag is still read by the caller's loop. An empty element gives "".
	/// </summary>
	private static string ReadString(XmlReader xml)
	{
		if (xml.IsEmptyElement)
		{
			return string.Empty;
		}
		// An element with no text leaves the reader on its end tag, which the caller's loop skips.
		if (xml.Read() && (xml.NodeType == XmlNodeType.Text || xml.NodeType == XmlNodeType.CDATA))
		{
			return xml.Value.Trim();
		}
		return string.Empty;
	}

	/// <summary>
	/// Reads the element's text as a date (RFC 822 as in RSS, or ISO 8601), converted to UTC;
	/// text that is not a date gives defaultValue.
	/// </summary>
	private static DateTime ReadDateTime(XmlReader xml, DateTime defaultValue)
	{
		string text = ReadString(xml);
		DateTimeOffset date;
		if (!string.IsNullOrEmpty(text) && DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
		{
			return date.UtcDateTime;
		}
		return defaultValue;
	}

	/// <summary>
	/// Reads feed items from XML. Only items with both a title and a link are kept, sorted by
	/// NewsFeedItem's own ordering. A null key leaves every item unflagged.
	/// </summary>
	public static NewsFeedItem[] ParseNewsFeed(TextReader reader, string key)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(StringTable.Get(-1558473187));
		}

		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		settings.IgnoreWhitespace = true;
		// A DTD makes parsing throw an XmlException, which is logged and rethrown.
		settings.DtdProcessing = DtdProcessing.Prohibit;

		List<NewsFeedItem> items = new List<NewsFeedItem>();
		bool insideItem = false;
		string title = null;
		string link = null;
		string description = null;
		string guid = null;
		string enclosureUrl = null;
		string enclosureType = null;
		DateTime publishDate = DateTime.MinValue;
		bool isFlagged = false;

		try
		{
			// CloseInput stays false, so reader remains open and owned by the caller.
			using (XmlReader xml = XmlReader.Create(reader, settings))
			{
				while (xml.Read())
				{
					// Child elements count only between an item's start and end tags; anything
					// outside an item is ignored.
					if (xml.NodeType == XmlNodeType.Element)
					{
						if (xml.Name == StringTable.Get(-1558465114))
						{
							insideItem = true;
						}
						else if (insideItem)
						{
							if (xml.Name == StringTable.Get(-1558450232))
							{
								title = ReadString(xml);
							}
							else if (xml.Name == StringTable.Get(-1558464851))
							{
								link = ReadString(xml);
							}
							else if (xml.Name == StringTable.Get(-1558464847))
							{
								description = ReadString(xml);
							}
							else if (xml.Name == StringTable.Get(-1558450209))
							{
								guid = ReadString(xml);
							}
							else
							{
								if (xml.Name == StringTable.Get(-1558451166))
								{
									publishDate = ReadDateTime(xml, DateTime.MinValue);
								}
								if (xml.Name == StringTable.Get(-1558451148) && xml.HasAttributes)
								{
									if (xml.MoveToAttribute(StringTable.Get(-1558468094)) && xml.ReadAttributeValue())
									{
										enclosureUrl = xml.Value;
									}
									if (xml.MoveToAttribute(StringTable.Get(-1558450389)) && xml.ReadAttributeValue())
									{
										enclosureType = xml.Value;
									}
								}
								if (xml.Name == StringTable.Get(-1558477817) && xml.HasAttributes
									&& xml.MoveToAttribute(StringTable.Get(-1558468094)) && xml.ReadAttributeValue()
									&& key != null && string.Compare(xml.Value, key, StringComparison.InvariantCultureIgnoreCase) == 0
									&& xml.Read())
								{
									// The reader now sits on the element's text, so the comparison
									// uses its content and ignores case.
									isFlagged = string.Compare(StringTable.Get(-1558451196), xml.Value, StringComparison.InvariantCultureIgnoreCase) == 0;
								}
							}
						}
					}
					else if (xml.NodeType == XmlNodeType.EndElement && xml.Name == StringTable.Get(-1558465114))
					{
						if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(link))
						{
							items.Add(new NewsFeedItem(guid, title, description, enclosureUrl, enclosureType, link, publishDate, isFlagged));
						}
						// Every field is reset so no value carries over into the next item. A
						// missing date stays DateTime.MinValue.
						insideItem = false;
						title = null;
						link = null;
						description = null;
						enclosureUrl = null;
						enclosureType = null;
						guid = null;
						publishDate = DateTime.MinValue;
						isFlagged = false;
					}
				}
			}
			items.Sort();
			return items.ToArray();
		}
		catch (Exception exception)
		{
			Log.WriteFailure(exception);
			throw;
		}
	}
}
