using System;

/// <summary>
/// A connection opened by address; callers own it and must dispose it.
/// </summary>
internal interface IConnection : IDisposable {
	void Connect(string address);
}
