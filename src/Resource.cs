using System;

internal sealed partial class ConfigSettings : IWritable
{
    private SettingNode _node;
    private int _state;
    private IJsonValue _mergeData;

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

        // When both keys are present, the numeric code is set after the parsed message.
        if (jsonData.Contains("error_code"))
        {
            SetError(jsonData["error_code"].Int32Value);
        }

        // Runs even when an error was found.
        SetJson(jsonData);
    }
}

internal sealed partial class RoutePath
{
    private readonly string _path;
    private readonly string[] _components;

    public RoutePath(string path)
    {
        // An empty path is rejected as if null.
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException("path");
        }

        if (!IsValidPath(path))
        {
            throw new ArgumentException("path", "path");
        }

        _path = path;
        // Splitting on '/' keeps empty entries, so "a/b/c" gives three segments.
        _components = path.Split('/');
    }

    public override string ToString()
    {
        return _path;
    }
}
