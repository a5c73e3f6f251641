using System;

/// <summary>
/// The log writer that a game asks the client for; each line goes to the log under one category.
/// </summary>
public interface ILogProvider
{
	void WriteLine(string message);
	void WriteLine(Exception exception);
}
