using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Conversions between JSON values, text and plain .NET types.
/// </summary>
internal static class ValueConverter
{
	/// <summary>
	/// "true"/"false" in any letter case, or a whole number (non-zero is true). Null, empty and
	/// other text read as false.
	/// </summary>
	public static bool ToBoolean(string text)
	{
		if (String.IsNullOrEmpty(text))
		{
			return false;
		}
		bool flag;
		if (Boolean.TryParse(text.Trim(), out flag))
		{
			return flag;
		}
		long number;
		if (Int64.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
		{
			return number != 0;
		}
		return false;
	}

	/// <summary>
	/// The value as the given type: the scalar types through the typed reads, enums by name or
	/// number, arrays and lists item by item, IJsonValue as is, object (or null type) as the plain
	/// ObjectValue. JSON null gives null (or the type's default for value types).
	/// </summary>
	public static object ToValue(IJsonValue value, Type type)
	{
		if (type == null || type == typeof(object))
		{
			return value.ObjectValue;
		}
		if (type.IsInstanceOfType(value))
		{
			return value;
		}
		Type underlying = Nullable.GetUnderlyingType(type);
		if (value.IsNull)
		{
			return (type.IsValueType && underlying == null) ? Activator.CreateInstance(type) : null;
		}
		if (underlying != null)
		{
			type = underlying;
		}
		if (type == typeof(string)) return value.StringValue;
		if (type == typeof(int)) return value.Int32Value;
		if (type == typeof(uint)) return value.UInt32Value;
		if (type == typeof(long)) return value.Int64Value;
		if (type == typeof(ulong)) return value.UInt64Value;
		if (type == typeof(short)) return (short)value.Int32Value;
		if (type == typeof(ushort)) return (ushort)value.Int32Value;
		if (type == typeof(byte)) return (byte)value.Int32Value;
		if (type == typeof(sbyte)) return (sbyte)value.Int32Value;
		if (type == typeof(float)) return value.SingleValue;
		if (type == typeof(double)) return value.DoubleValue;
		if (type == typeof(decimal)) return (decimal)value.DoubleValue;
		if (type == typeof(bool)) return value.BooleanValue;
		if (type == typeof(DateTime)) return value.DateTimeValue;
		if (type == typeof(TimeSpan)) return value.TimeSpanValue;
		if (type == typeof(Guid)) return value.GuidValue;
		if (type.IsEnum)
		{
			object number = value.ObjectValue;
			if (number is string)
			{
				return Enum.Parse(type, (string)number, true);
			}
			return Enum.ToObject(type, value.Int64Value);
		}
		if (type.IsArray)
		{
			Type elementType = type.GetElementType();
			Array array = Array.CreateInstance(elementType, value.Length);
			int i = 0;
			foreach (IJsonValue item in value.ArrayItems)
			{
				array.SetValue(ToValue(item, elementType), i++);
			}
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			Type elementType = type.GetGenericArguments()[0];
			IList list = (IList)Activator.CreateInstance(type);
			foreach (IJsonValue item in value.ArrayItems)
			{
				list.Add(ToValue(item, elementType));
			}
			return list;
		}
		object plain = value.ObjectValue;
		if (plain != null && type.IsInstanceOfType(plain))
		{
			return plain;
		}
		return Convert.ChangeType(plain, type, CultureInfo.InvariantCulture);
	}
}
