using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Writes one JSON document into a string; ToString() gives the text written so far. Values inside
/// an object need a name first (WritePropertyName, or the WriteProperty/WriteObject(name)/
/// WriteArray(name) forms); values inside an array or at the top are written bare. Nested
/// containers are opened with WriteStartObject/WriteStartArray (or BeginObject/BeginArray/
/// WriteObject/WriteArray, whose result closes the container on Dispose) and must be closed in
/// order. Dates are written as text in ISO 8601 UTC ("2026-12-13T10:00:00Z", with fractional
/// seconds only when there are any), time spans as invariant "c" text ("1.02:03:04.5000000"),
/// Guids as "D" text, DBNull and the parameterless WriteValue() as null.
/// </summary>
internal sealed class DocumentWriter : IJsonWriter
{
	private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'";

	private readonly StringWriter mText = new StringWriter(CultureInfo.InvariantCulture);
	private readonly bool mIndent;
	private bool mAsciiOnly;

	// Open scopes, innermost last: Object or Array, and MemberValue after a name waiting for its value.
	private readonly List<NodeKind> mScopes = new List<NodeKind>();
	private readonly List<int> mCounts = new List<int>();

	/// <summary>
	/// With indent set, every member and item starts on its own line, indented by a tab per level.
	/// </summary>
	public DocumentWriter(bool indent)
	{
		mIndent = indent;
	}

	/// <summary>
	/// With asciiOnly set, every character outside printable ASCII is written as a \u escape.
	/// </summary>
	public void SetAsciiOnly(bool asciiOnly)
	{
		mAsciiOnly = asciiOnly;
	}

	public override string ToString()
	{
		return mText.ToString();
	}

	public void Dispose()
	{
		mText.Dispose();
	}

	#region Text forms

	public static string Serialize(DateTime value)
	{
		return value.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
	}

	public static string Serialize(TimeSpan value)
	{
		return value.ToString("c", CultureInfo.InvariantCulture);
	}

	public static string SerializeBoolean(bool value)
	{
		return value ? "true" : "false";
	}

	/// <summary>
	/// Reads the Serialize(DateTime) form back (any ISO 8601 text is accepted; text without a zone
	/// is UTC). The result is UTC. Null or empty text gives DateTime.MinValue.
	/// </summary>
	public static DateTime ParseDateTime(string text)
	{
		if (String.IsNullOrEmpty(text))
		{
			return DateTime.MinValue;
		}
		return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
	}

	/// <summary>
	/// Reads the Serialize(TimeSpan) form back. Null or empty text gives TimeSpan.Zero.
	/// </summary>
	public static TimeSpan ParseTimeSpan(string text)
	{
		if (String.IsNullOrEmpty(text))
		{
			return TimeSpan.Zero;
		}
		return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
	}

	#endregion

	#region Structure

	private NodeKind Top
	{
		get { return mScopes.Count == 0 ? NodeKind.Nothing : mScopes[mScopes.Count - 1]; }
	}

	private void NewLine(int depth)
	{
		if (mIndent)
		{
			mText.Write('\n');
			mText.Write(new string('\t', depth));
		}
	}

	/// <summary>
	/// Called before every value or opening bracket: after a name the value completes the member;
	/// inside an array it is the next item.
	/// </summary>
	private void BeginValue()
	{
		NodeKind top = Top;
		if (top == NodeKind.MemberValue)
		{
			mScopes.RemoveAt(mScopes.Count - 1);
			mCounts.RemoveAt(mCounts.Count - 1);
		}
		else if (top == NodeKind.Array)
		{
			NextEntry();
		}
		else if (top == NodeKind.Object)
		{
			throw new InvalidOperationException("A value inside an object needs a property name first.");
		}
	}

	/// <summary>
	/// Starts the next item of an array or member of an object: a comma after the first, then the
	/// new line.
	/// </summary>
	private void NextEntry()
	{
		int last = mCounts.Count - 1;
		if (mCounts[last] > 0)
		{
			mText.Write(',');
		}
		mCounts[last]++;
		NewLine(mScopes.Count);
	}

	private void Open(NodeKind kind, char bracket)
	{
		BeginValue();
		mText.Write(bracket);
		mScopes.Add(kind);
		mCounts.Add(0);
	}

	private void Close(NodeKind kind, char bracket)
	{
		if (Top != kind)
		{
			throw new InvalidOperationException("No open " + kind + " to close.");
		}
		int count = mCounts[mCounts.Count - 1];
		mScopes.RemoveAt(mScopes.Count - 1);
		mCounts.RemoveAt(mCounts.Count - 1);
		if (count > 0)
		{
			NewLine(mScopes.Count);
		}
		mText.Write(bracket);
	}

	public void WriteStartObject()
	{
		Open(NodeKind.Object, '{');
	}

	public void WriteEndObject()
	{
		Close(NodeKind.Object, '}');
	}

	public void WriteStartArray()
	{
		Open(NodeKind.Array, '[');
	}

	public void WriteEndArray()
	{
		Close(NodeKind.Array, ']');
	}

	public void WritePropertyName(string name)
	{
		if (Top != NodeKind.Object)
		{
			throw new InvalidOperationException("A property name can only be written inside an object.");
		}
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		NextEntry();
		WriteString(name);
		mText.Write(mIndent ? ": " : ":");
		mScopes.Add(NodeKind.MemberValue);
		mCounts.Add(0);
	}

	/// <summary>
	/// Opens an object (as the value of a pending name, an array item or the document) and returns
	/// the writer that closes it on Dispose.
	/// </summary>
	public IObjectWriter WriteObject()
	{
		return new DictionaryWriter(this).BeginScope();
	}

	public IObjectWriter WriteObject(string name)
	{
		WritePropertyName(name);
		return WriteObject();
	}

	public IPrimitiveWriter WriteArray()
	{
		return new RecordWriter(this).BeginScope();
	}

	public IPrimitiveWriter WriteArray(string name)
	{
		WritePropertyName(name);
		return WriteArray();
	}

	public IDisposable BeginObject()
	{
		return WriteObject();
	}

	public IDisposable BeginObject(string name)
	{
		return WriteObject(name);
	}

	public IDisposable BeginArray()
	{
		return WriteArray();
	}

	public IDisposable BeginArray(string name)
	{
		return WriteArray(name);
	}

	#endregion

	#region Scalars

	private void WriteRaw(string token)
	{
		BeginValue();
		mText.Write(token);
	}

	private void WriteString(string text)
	{
		mText.Write('"');
		if (mAsciiOnly)
		{
			foreach (char ch in text)
			{
				if (ch < 0x20 || ch > 0x7E)
				{
					mText.Write("\\u");
					mText.Write(((int)ch).ToString("x4", CultureInfo.InvariantCulture));
				}
				else
				{
					JsonText.WriteEscaped(mText, ch.ToString());
				}
			}
		}
		else
		{
			JsonText.WriteEscaped(mText, text);
		}
		mText.Write('"');
	}

	public void WriteValue()
	{
		WriteRaw("null");
	}

	public void WriteValue(DBNull value)
	{
		WriteRaw("null");
	}

	public void WriteValue(string value)
	{
		if (value == null)
		{
			WriteRaw("null");
			return;
		}
		BeginValue();
		WriteString(value);
	}

	public void WriteValue(int value)
	{
		WriteRaw(value.ToString(CultureInfo.InvariantCulture));
	}

	public void WriteValue(long value)
	{
		WriteRaw(value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// NaN and the infinities have no JSON form and are written as null.
	/// </summary>
	public void WriteValue(float value)
	{
		if (Single.IsNaN(value) || Single.IsInfinity(value))
		{
			WriteRaw("null");
			return;
		}
		WriteRaw(value.ToString("R", CultureInfo.InvariantCulture));
	}

	public void WriteValue(double value)
	{
		if (Double.IsNaN(value) || Double.IsInfinity(value))
		{
			WriteRaw("null");
			return;
		}
		WriteRaw(value.ToString("R", CultureInfo.InvariantCulture));
	}

	public void WriteValue(DateTime value)
	{
		WriteValue(Serialize(value));
	}

	public void WriteValue(TimeSpan value)
	{
		WriteValue(Serialize(value));
	}

	public void WriteValue(bool value)
	{
		WriteRaw(SerializeBoolean(value));
	}

	public void WriteValue(Guid value)
	{
		WriteValue(value.ToString("D"));
	}

	#endregion

	#region Composite values

	/// <summary>
	/// An array of the items, each written as WriteValue(object) writes it.
	/// </summary>
	public void WriteValue(IEnumerable values)
	{
		if (values == null)
		{
			WriteRaw("null");
			return;
		}
		WriteStartArray();
		foreach (object item in values)
		{
			WriteValue(item);
		}
		WriteEndArray();
	}

	/// <summary>
	/// An object with one member per entry, named by the key's invariant text.
	/// </summary>
	public void WriteValue(IDictionary values)
	{
		if (values == null)
		{
			WriteRaw("null");
			return;
		}
		WriteStartObject();
		foreach (DictionaryEntry entry in values)
		{
			WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
			WriteValue(entry.Value);
		}
		WriteEndObject();
	}

	public void WriteValue(IWritable value)
	{
		if (value == null)
		{
			WriteRaw("null");
			return;
		}
		value.WriteTo(this);
	}

	/// <summary>
	/// Writes by the runtime type: null, text, booleans, numbers, dates, spans, Guids, enums (their
	/// number), IWritable and IJsonSerializable values, dictionaries, sequences; anything else as
	/// its invariant text.
	/// </summary>
	public void WriteValue(object value)
	{
		if (value == null || value is DBNull)
		{
			WriteRaw("null");
		}
		else if (value is string)
		{
			WriteValue((string)value);
		}
		else if (value is bool)
		{
			WriteValue((bool)value);
		}
		else if (value is Enum)
		{
			WriteRaw(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is int || value is long || value is short || value is byte || value is sbyte || value is ushort || value is uint || value is ulong || value is decimal)
		{
			WriteRaw(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		}
		else if (value is float)
		{
			WriteValue((float)value);
		}
		else if (value is double)
		{
			WriteValue((double)value);
		}
		else if (value is DateTime)
		{
			WriteValue((DateTime)value);
		}
		else if (value is TimeSpan)
		{
			WriteValue((TimeSpan)value);
		}
		else if (value is Guid)
		{
			WriteValue((Guid)value);
		}
		else if (value is char)
		{
			WriteValue(value.ToString());
		}
		else if (value is IWritable)
		{
			WriteValue((IWritable)value);
		}
		else if (value is IJsonSerializable)
		{
			((IJsonSerializable)value).Serialize(this);
		}
		else if (value is IDictionary)
		{
			WriteValue((IDictionary)value);
		}
		else if (value is IEnumerable)
		{
			WriteValue((IEnumerable)value);
		}
		else
		{
			WriteValue(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}

	#endregion

	#region Properties

	public void WriteProperty(string name, DBNull value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, string value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, int value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, long value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, float value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, double value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, DateTime value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, TimeSpan value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, bool value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	public void WriteProperty(string name, Guid value)
	{
		WritePropertyName(name);
		WriteValue(value);
	}

	/// <summary>
	/// A member with only a name has the value null.
	/// </summary>
	public void WriteProperty(string name)
	{
		WritePropertyName(name);
		WriteValue();
	}

	#endregion
}
