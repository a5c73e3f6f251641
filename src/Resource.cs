/*
 * ConfigSettings takes an error code from a JSON value's "error" message or its "error_code"
 * integer, then stores the value, building a settings node only when keys other than the error
 * keys remain. RoutePath rejects malformed slash-separated paths and keeps their segments.
 */
using System;

internal sealed partial class ConfigSettings : IWritable
{
    private SettingNode _node;
    private int _errorCode;
    private IJsonValue _jsonData;

    public ConfigSettings(IJsonValue jsonData)
    {
        if (jsonData == null)
        {
            throw new ArgumentNullException("jsonData");
        }

        if (jsonData.Contains("error"))
        {
            SetError(ParseError(jsonData["error"].StringValue));
        }

        if (jsonData.Contains("error_code"))
        {
            // Runs after the "error" check, so when both keys are present "error_code" wins.
            SetError(jsonData["error_code"].Int32Value);
        }

        SetJson(jsonData);
    }

    private void SetError(int code)
    {
        _errorCode = code;
    }

    /// <summary>
    /// An error message starts with its numeric code ("404 not found"); a message without one
    /// counts as error -1.
    /// </summary>
    private static int ParseError(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return -1;
        }
        int end = 0;
        string text = message.Trim();
        // A '-' counts only at index 0. For example, "404 not found" stops at index 3 and yields
        // 404, and "-12 bad" yields -12.
        while (end < text.Length && (char.IsDigit(text[end]) || (end == 0 && text[end] == '-')))
        {
            end++;
        }
        int code;
        // A leading code of 0, or digits that NumberParser rejects, fall through to -1.
        if (end > 0 && NumberParser.TryParse(text.Substring(0, end), out code) && code != 0)
        {
            return code;
        }
        return -1;
    }

    private void SetJson(IJsonValue jsonData)
    {
        _jsonData = jsonData;
        // The data is kept as settings only when it holds more than the error keys.
        int errorKeys = (jsonData.Contains("error") ? 1 : 0) + (jsonData.Contains("error_code") ? 1 : 0);
        // For example, {"error":"x","n":1} has Count 2, which exceeds 1 error key, so a node is
        // built.
        _node = (jsonData.Count > errorKeys) ? new SettingNode(jsonData) : null;
    }

    public void WriteTo(IJsonWriter writer)
    {
        // Builds from the stored JSON rather than _node, so error-only data is written too.
        new SettingNode(_jsonData).WriteTo(writer);
    }
}

internal sealed partial class RoutePath
{
    private readonly string _path;
    private readonly string[] _components;

    public RoutePath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException("path");
        }

        if (!IsValidPath(path))
        {
            throw new ArgumentException("path", "path");
        }

        _path = path;
        // Validation leaves no empty segment except a leading one: "/a/b" splits into "", "a",
        // "b".
        _components = path.Split('/');
    }

    public override string ToString()
    {
        return _path;
    }

    /// <summary>
    /// A valid path has no whitespace, no backslash and no "//", and does not end with '/'.
    /// </summary>
    private static bool IsValidPath(string path)
    {
        foreach (char c in path)
        {
            if (char.IsWhiteSpace(c) || c == '\\')
            {
                return false;
            }
        }
        return path.IndexOf("//", StringComparison.Ordinal) < 0 && !path.EndsWith("/", StringComparison.Ordinal);
    }
}
