/*
 * Writes diagnostic lines to System.Diagnostics.Trace, under one category per level. Every public
 * method carries Conditional("TRACE"), so calls to them disappear from callers compiled without
 * TRACE. Each path ends in the three-argument Write, which adds the stack trace when an exception
 * is given. The exception overloads write nothing for null.
 */
using System;
using System.Diagnostics;

internal static partial class Log
{
	/// <summary>
	/// This method is not conditional itself, but its calls to the conditional overloads are
	/// dropped when this file is compiled without TRACE. When includeDomain is set, it first writes
	/// a line naming the current AppDomain.
	/// </summary>
	private static void Write(Exception exception, bool includeDomain)
	{
		string category = StringTable.Get(-1558474190);
		if (includeDomain)
		{
			Write(category, StringTable.Get(-1558474232) + AppDomain.CurrentDomain.FriendlyName + StringTable.Get(-1558474126));
		}
		if (exception != null)
		{
			Write(category, exception);
		}
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void Write(string category, string message)
	{
		Write(category, message, null);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void Write(string category, string message, Exception exception)
	{
		// With an exception, the stack trace follows on a new line. An exception that was never
		// thrown has no stack trace, so only the message and the line break are written.
		Trace.WriteLine(exception == null ? message : message + Environment.NewLine + exception.StackTrace, category);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void Write(string category, Exception exception)
	{
		if (exception != null)
		{
			// The line holds the exception's type name and message, and the overload above adds
			// the stack trace.
			Write(category, StringTable.Get(-1558474118) + exception.GetType().Name + StringTable.Get(-1558474162) + exception.Message, exception);
		}
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void Write(string message)
	{
		Write(StringTable.Get(-1558474153), message, null);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void Write(Exception exception)
	{
		Write(StringTable.Get(-1558474153), exception);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void WriteError(string message)
	{
		Write(StringTable.Get(-1558474151), message, null);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void WriteError(Exception exception)
	{
		Write(StringTable.Get(-1558474151), exception);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void WriteFailure(string message)
	{
		Write(StringTable.Get(-1558474070), message, null);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void WriteFailure(Exception exception)
	{
		Write(StringTable.Get(-1558474070), exception);
	}

	[Conditional("TRACE")]
	public static void WriteInfo(string message)
	{
		// WriteInfo, WriteDebug and the string form of WriteDetail go through the two-argument
		// overload, which passes no exception.
		Write(StringTable.Get(-1558474063), message);
	}

	[Conditional("TRACE")]
	public static void WriteInfo(Exception exception)
	{
		Write(StringTable.Get(-1558474063), exception);
	}

	[Conditional("TRACE")]
	public static void WriteDebug(string message)
	{
		Write(StringTable.Get(-1558474098), message);
	}

	[Conditional("TRACE")]
	public static void WriteDebug(Exception exception)
	{
		Write(StringTable.Get(-1558474098), exception);
	}

	[Conditional("TRACE")]
	[DebuggerStepThrough]
	public static void WriteDetail(Exception exception)
	{
		Write(StringTable.Get(-1558474093), exception);
	}

	[DebuggerStepThrough]
	[Conditional("TRACE")]
	public static void WriteDetail(string message)
	{
		Write(StringTable.Get(-1558474093), message, null);
	}
}
