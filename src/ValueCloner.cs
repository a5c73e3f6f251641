using System.Collections.Generic;

/// <summary>
/// Deep copies of JSON values into their mutable forms.
/// </summary>
internal static class ValueCloner
{
	/// <summary>
	/// A growable list holding a mutable clone of every item.
	/// </summary>
	public static IMutableJsonValue CreateMutableClone(ValueList value)
	{
		List<object> items = new List<object>();
		foreach (IJsonValue item in ((IJsonValue)value).ArrayItems)
		{
			items.Add(item.CreateMutableClone());
		}
		return new MutableValueList(items);
	}
}
