//
// INTERNAL
//
internal sealed class StringFieldParser : IResponse
{
    private string _value;

    public StringFieldParser(IJsonValue json) : base(json)
    {
    }

    public string Value()
    {
        return _value;
    }

    private void SetValue(string value)
    {
        _value = value;
    }

    /// <summary>
    /// Looks in Body() rather than the json argument; the value is the access_token string, or null
    /// when the body or that key is missing.
    /// </summary>
    protected override void ReadFrom(IJsonValue json)
    {
        if(Body() != null && Body().Contains("access_token"))
        {
            SetValue(Body()["access_token"].StringValue);
            return;
        }
        SetValue(null);
    }
}
