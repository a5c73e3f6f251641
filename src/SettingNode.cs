/// <summary>
/// The settings data a ConfigSettings holds, written back as it was read.
/// </summary>
internal sealed class SettingNode : IWritable
{
	private readonly IJsonValue _value;

	internal SettingNode(IJsonValue value)
	{
		_value = value;
	}

	public void WriteTo(IJsonWriter writer)
	{
		IWritable writable = _value as IWritable;
		if (writable != null)
		{
			writable.WriteTo(writer);
		}
		else
		{
			((IValueWriter)writer).WriteValue((object)null);
		}
	}
}
