using System;

internal interface IObjectWriter: IDisposable, IValueWriter {
	/// <summary>
	/// Writes a name/value pair inside an object.
	/// </summary>
	void WriteMember(string name, DBNull value);
	void WriteMember(string name, string value);
	void WriteMember(string name, int value);
	void WriteMember(string name, long value);
	void WriteMember(string name, float value);
	void WriteMember(string name, double value);
	void WriteMember(string name, DateTime value);
	void WriteMember(string name, TimeSpan value);
	void WriteMember(string name, bool value);
	void WriteMember(string name, Guid value);
	/// <summary>
	/// WriteMember(name) takes only a name; WriteMemberName writes just the name for a following
	/// value call.
	/// </summary>
	void WriteMember(string name);
	void WriteMemberName(string name);
}
