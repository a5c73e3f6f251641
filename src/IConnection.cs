/*
 * Disposable connection that opens streams for reading or writing files by path.
 */
using System;
using System.IO;

internal interface IConnection : IDisposable {
	void Connect(string address);
	bool FileExists(string path);
	Stream OpenForRead(string path);
	Stream OpenForWrite(string path);
}
