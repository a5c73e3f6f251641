/*
 * The writer WriteArray returns: unnamed WriteValue calls, one per primitive type, matching the
 * named WriteProperty set of IObjectWriter.
 */
using System;

internal interface IPrimitiveWriter: IDisposable, IValueWriter {
	void WriteValue(DBNull value);
	void WriteValue(string value);
	void WriteValue(int value);
	void WriteValue(long value);
	void WriteValue(float value);
	void WriteValue(double value);
	void WriteValue(DateTime value);
	void WriteValue(TimeSpan value);
	void WriteValue(bool value);
	void WriteValue(Guid value);
	/// <summary>
	/// Takes no value, as WriteProperty(name) does in IObjectWriter.
	/// </summary>
	void WriteValue();
}
