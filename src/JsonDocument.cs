/*
 * Parses property-list style XML into a tree of nodes and exposes the root container through the
 * IJsonAccessor members. ParseDocument reads the XML one node at a time. It keeps a stack of open
 * containers and a pending key: a key element sets the key, the next value or container element
 * stores under it and clears it, and matching end tags pop containers. The first dictionary or
 * array element becomes the root. Every accessor forwards to that root through Root, which throws
 * when the input had no container.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

/// <summary>
/// Reads property-list XML into a tree of values.
/// </summary>
internal sealed partial class JsonDocument : IJsonAccessor
{
    /// <summary>
    /// The outermost container, or null when the input held no dictionary or array element.
    /// </summary>
    private readonly IJsonNode mRoot;

    /// <summary>
    /// The root may be null (input without a container), and so may the version.
    /// </summary>
    private JsonDocument(IJsonNode root, Version version)
    {
        mRoot = root;
    }

    /// <summary>
    /// Parses property-list XML text; see ParseDocument.
    /// </summary>
    public static JsonDocument FromXML(string xml)
    {
        // The reader is disposed whether ParseDocument returns or throws. A null string makes the
        // StringReader constructor throw ArgumentNullException.
        using (StringReader reader = new StringReader(xml))
        {
            return ParseDocument(reader);
        }
    }

    /// <summary>
    /// Closes the innermost container when the end tag is the given element and that container is
    /// of the given type; false when it is not.
    /// </summary>
    private static bool PopMatchingElement(Stack<IJsonNode> stack, string name, string element, JsonType type)
    {
        // Closing tags of keys, values and other elements match neither container and return
        // false, which leaves the stack unchanged.
        if (name != element || stack.Count == 0 || stack.Peek().Type != type)
        {
            return false;
        }
        stack.Pop();
        return true;
    }

    /// <summary>
    /// The accessor members act on the root container; a document without one has nothing to act
    /// on and throws.
    /// </summary>
    private IJsonAccessor Root()
    {
        // Every accessor except ContainsKey goes through here, so on a rootless document they
        // throw InvalidOperationException. ContainsKey checks mRoot first and answers false
        // instead.
        if (mRoot == null)
        {
            throw new InvalidOperationException();
        }
        return mRoot;
    }

    public int GetCount()
    {
        return Root().GetCount();
    }

    public IJsonNode GetNode(string key)
    {
        return Root().GetNode(key);
    }

    public IJsonNode Set(string key, int value)
    {
        return Root().Set(key, value);
    }

    public IJsonNode Set(string key, string value)
    {
        return Root().Set(key, value);
    }

    public IJsonNode Set(string key, double value)
    {
        return Root().Set(key, value);
    }

    public IJsonNode Set(string key, byte[] value)
    {
        return Root().Set(key, value);
    }

    public IJsonNode Set(string key, DateTime value)
    {
        return Root().Set(key, value);
    }

    public IJsonNode Set(string key, bool value)
    {
        return Root().Set(key, value);
    }

    public IJsonNode GetOrAdd(string key, int defaultValue)
    {
        return Root().GetOrAdd(key, defaultValue);
    }

    public IJsonNode GetOrAdd(string key, string defaultValue)
    {
        return Root().GetOrAdd(key, defaultValue);
    }

    public IJsonNode GetOrAdd(string key, double defaultValue)
    {
        return Root().GetOrAdd(key, defaultValue);
    }

    public IJsonNode GetOrAdd(string key, byte[] defaultValue)
    {
        return Root().GetOrAdd(key, defaultValue);
    }

    public IJsonNode GetOrAdd(string key, DateTime defaultValue)
    {
        return Root().GetOrAdd(key, defaultValue);
    }

    public IJsonNode GetOrAdd(string key, bool defaultValue)
    {
        return Root().GetOrAdd(key, defaultValue);
    }

    public IJsonNode GetOrAddDictionary(string key)
    {
        return Root().GetOrAddDictionary(key);
    }

    public IJsonNode GetOrAddArray(string key)
    {
        return Root().GetOrAddArray(key);
    }

    public IJsonNode GetArray(string key)
    {
        return Root().GetArray(key);
    }

    public ICollection<string> GetKeys()
    {
        return Root().GetKeys();
    }

    public bool ContainsKey(string key)
    {
        return mRoot != null && Root().ContainsKey(key);
    }

    public IEnumerable<KeyValuePair<string, IJsonNode>> GetEntries()
    {
        return Root().GetEntries();
    }

    public void Clear()
    {
        Root().Clear();
    }

    /// <summary>
    /// Any exception is logged and then rethrown unchanged. This includes the FormatException
    /// thrown for misplaced or unparseable elements and the XmlException thrown for malformed XML,
    /// so callers see the original type.
    /// </summary>
    public static JsonDocument ParseDocument(TextReader reader)
    {
        try
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Ignore lets a DOCTYPE declaration pass without processing it, where the default
            // Prohibit setting would throw.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;
            Version version = null;
            IJsonNode rootValue = null;
            int intValue;
            double doubleValue;
            // The pending key. A value or container element inside a dictionary stores under it
            // and then clears it. Inside an array, items are added with a null key.
            string key = null;

            // The stack holds the open containers, innermost on top. Empty container elements are
            // never pushed, because XmlReader reports no end tag for a self-closing element.
            Stack<IJsonNode> stack = new Stack<IJsonNode>();

            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
            {
                while (xmlReader.Read())
                {
                    switch (xmlReader.NodeType) {
                        case XmlNodeType.Element:
                            if (xmlReader.Name == StringTable.Get(-1558473812))
                            {
                                // A second header element is a format error. In the first one, the
                                // version attribute is parsed with System.Version, which throws on
                                // text that is not a version number.
                                if (version != null)
                                {
                                    throw new FormatException(StringTable.Get(-1558473808));
                                }
                                if (xmlReader.MoveToAttribute(StringTable.Get(-1558471610)) && xmlReader.ReadAttributeValue())
                                {
                                    version = new Version(xmlReader.Value);
                                }
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558473918))
                            {
                                // Two key elements with no value between them are a format error.
                                if (key != null)
                                {
                                    throw new FormatException(StringTable.Get(-1558473758));
                                }
                                // Read moves onto the key element's text node, whose Value becomes
                                // the pending key.
                                if (xmlReader.Read())
                                {
                                    key = xmlReader.Value;
                                }
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558473781))
                            {
                                // A dictionary with no pending key is either the root, when it is
                                // the first container seen, or an item of the open array. Inside
                                // an open dictionary it must follow a key.
                                if (key == null)
                                {
                                    if (rootValue == null)
                                    {
                                        rootValue = new PropertyListContainer(null);
                                        // A self-closing root is kept as the root but not pushed,
                                        // so the document has an empty root container.
                                        if (xmlReader.IsEmptyElement)
                                        {
                                            break;
                                        }
                                        stack.Push(rootValue);
                                        break;
                                    }
                                    if (stack.Peek().Type != JsonType.Array)
                                    {
                                        throw new FormatException(StringTable.Get(-1558473762));
                                    }
                                }
                                // The new dictionary is added to the innermost container under the
                                // pending key. Unless it is self-closing, it becomes the innermost
                                // container, so the following elements fill it until its end tag
                                // pops it.
                                IJsonNode dictionary = stack.Peek().GetOrAddDictionary(key);
                                if (!xmlReader.IsEmptyElement)
                                {
                                    stack.Push(dictionary);
                                }
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474739)) 
                            {
                                // This follows the same rules as the dictionary branch: with no
                                // key, the element is either the root or an array item, and
                                // otherwise it is stored under the pending key.
                                if (key == null)
                                {
                                    if (rootValue == null)
                                    {
                                        rootValue = new ArrayValueNode(null);
                                        if (xmlReader.IsEmptyElement)
                                        {
                                            break;
                                        }
                                        stack.Push(rootValue);
                                        break;
                                    }
                                    if (stack.Peek().Type != JsonType.Array)
                                    {
                                        throw new FormatException(StringTable.Get(-1558474735));
                                    }
                                }
                                IJsonNode array = stack.Peek().GetOrAddArray(key);
                                if (!xmlReader.IsEmptyElement)
                                {
                                    stack.Push(array);
                                }
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474685))
                            {
                                // A value inside a dictionary needs a pending key. Inside an array
                                // it is added with a null key.
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474668));
                                }
                                // The value is the text node that follows the start tag.
                                if (xmlReader.Read())
                                {
                                    stack.Peek().GetOrAdd(key, xmlReader.Value);
                                }
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474617))
                            {
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474615));
                                }
                                if (xmlReader.Read())
                                {
                                   // TypeUtils.TryParseInt32 decides what counts as an integer.
                                   // Text it rejects is a format error, and the message includes
                                   // that text.
                                   if (TypeUtils.TryParseInt32(xmlReader.Value, out intValue))
                                   {
                                       stack.Peek().GetOrAdd(key, intValue); 
                                   }
                                   else
                                   {
                                       throw new FormatException(StringTable.Get(-1558474503) + xmlReader.Value + StringTable.Get(-1558474533));
                                   }                                   
                                }
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474461))
                            {
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474442));
                                }
                                if (xmlReader.Read())
                                {
                                    // NumberStyles.Float allows surrounding white space, a leading
                                    // sign, a decimal point and an exponent, such as "-1.5e3", but
                                    // no thousands separators.
                                    if (TypeUtils.TryParseDouble(xmlReader.Value, NumberStyles.Float, out doubleValue))
                                    {
                                        stack.Peek().GetOrAdd(key, doubleValue);
                                    }
                                    else
                                    {
                                        throw new FormatException(StringTable.Get(-1558474503) + xmlReader.Value + StringTable.Get(-1558474533));
                                    }
                                }
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474469))
                            {
                                // The true and false elements carry their value in their name and
                                // have no text, so unlike the other value elements nothing more is
                                // read.
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474386));
                                }
                                stack.Peek().GetOrAdd(key, true);
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474402))
                            {
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474386));
                                }
                                stack.Peek().GetOrAdd(key, false);
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558474334))
                            {
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474327));
                                }
                                if (xmlReader.Read())
                                {
                                    // DateTime.Parse with the invariant culture throws
                                    // FormatException on text it cannot read, and that ends the
                                    // parse like the other format errors.
                                    stack.Peek().GetOrAdd(key, DateTime.Parse(xmlReader.Value, CultureInfo.InvariantCulture));
                                }
                                key = null;
                            }
                            else if (xmlReader.Name == StringTable.Get(-1558472158))
                            {
                                if (key == null && stack.Peek().Type == JsonType.Dictionary)
                                {
                                    throw new FormatException(StringTable.Get(-1558474342));
                                }
                                if (xmlReader.Read())
                                {
                                    // Convert.FromBase64String throws FormatException on text that
                                    // is not valid Base64.
                                    stack.Peek().GetOrAdd(key, Convert.FromBase64String(xmlReader.Value));
                                }
                                key = null;
                            }
                            // Elements with any other name are ignored, and a pending key stays
                            // set across them.
                            break;
                        case XmlNodeType.EndElement:
                            // A closing tag pops the innermost container only when both its name
                            // and the container's type match. The dictionary end tag is tried
                            // first, then the array end tag.
                            if (!PopMatchingElement(stack, xmlReader.Name, StringTable.Get(-1558473781), JsonType.Dictionary))
                            {
                                PopMatchingElement(stack, xmlReader.Name, StringTable.Get(-1558474739), JsonType.Array);
                            }
                            break;
                    }
                }
            }

            // A container that is still open after the last node is a format error.
            if (stack.Count > 0)
            {
                throw new FormatException(StringTable.Get(-1558474289));
            }

            // Input without any container element gives a document whose root is null.
            return new JsonDocument(rootValue, version);
        }
        catch (Exception x)
        {
            // A throw without an operand keeps the original stack trace.
            Log.WriteFailure(x);
            throw;
        }
    }
}
