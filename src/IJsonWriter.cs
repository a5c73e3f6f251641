/*
 * Joins the three writer interfaces and adds explicit start and end calls for objects and arrays.
 */
using System;

internal interface IJsonWriter: IDisposable, IValueWriter, IPrimitiveWriter, IObjectWriter {
	void WriteStartObject();
	void WriteEndObject();
	void WriteStartArray();
	void WriteEndArray();
	/// <summary>
	/// These are the Begin forms IValueWriter lacks: an object with a name and an array without
	/// one.
	/// </summary>
	IDisposable BeginObject(string name);
	IDisposable BeginArray();
}
