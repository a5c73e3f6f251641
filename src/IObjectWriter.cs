using System;

internal interface IObjectWriter: IDisposable, IValueWriter {
	/// <summary>
	/// Writes a name/value pair inside an object.
	/// </summary>
	void WriteProperty(string name, DBNull value);
	void WriteProperty(string name, string value);
	void WriteProperty(string name, int value);
	void WriteProperty(string name, long value);
	void WriteProperty(string name, float value);
	void WriteProperty(string name, double value);
	void WriteProperty(string name, DateTime value);
	void WriteProperty(string name, TimeSpan value);
	void WriteProperty(string name, bool value);
	void WriteProperty(string name, Guid value);
	/// <summary>
	/// WriteProperty(name) takes only a name; WritePropertyName writes just the name for a following
	/// value call.
	/// </summary>
	void WriteProperty(string name);
	void WritePropertyName(string name);
}
