using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Generic writer accepting sequences, dictionaries, writable objects or any object.
/// </summary>
internal interface IValueWriter: IDisposable {
	void WriteValue(IEnumerable values);
	void WriteValue(IDictionary values);
	void WriteValue(IWritable value);
	void WriteValue(object value);
	/// <summary>
	/// Nested containers: the returned writer closes the container when disposed.
	/// </summary>
	IObjectWriter WriteObject();
	IObjectWriter WriteObject(string name);
	IPrimitiveWriter WriteArray();
	IPrimitiveWriter WriteArray(string name);
	IDisposable BeginObject();
	IDisposable BeginArray(string name);
}
