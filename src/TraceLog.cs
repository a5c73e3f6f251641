/*
 * Logging facade that tags each message with a level string before handing it to Log.Write. Every
 * public writer is marked Conditional("TRACE"), so calls are compiled out of any caller built
 * without TRACE defined. The files here define TRACE at the top. The tags are "---" for info,
 * "DBG" for debug, "WRN" for warnings and "ERR" for WriteMessage, which the other files use for
 * routine progress messages.
 */
#define TRACE
using System;
using System.Diagnostics;

internal static partial class TraceLog
{
    /// <summary>
    /// With isStart false and a null exception nothing is written; with both set, the start line
    /// comes before the exception entry.
    /// </summary>
    private static void LogApplicationStart(Exception exception, bool isStart)
    {
        string separator = "---";
        if (isStart)
        {
            TraceLog.WriteEntry(separator, "APPLICATION START (" + AppDomain.CurrentDomain.FriendlyName + ")");
        }
        if (exception != null)
        {
            TraceLog.WriteExceptionEntry(separator, exception);
        }
    }
    [Conditional("TRACE")]
    public static void WriteEntry(string tag, string message)
    {
        Log.Write(tag, message, null);
    }
    [Conditional("TRACE")]
    public static void WriteExceptionEntry(string tag, Exception exception)
    {
        // The exception must not be null, because its Message is read here; the full exception
        // object is also passed on.
        Log.Write(tag, "Exception: " + exception.Message, exception);
    }
    [Conditional("TRACE")]
    public static void WriteInfo(string message)
    {
        Log.Write("---", message, null);
    }
    [Conditional("TRACE")]
    public static void WriteExceptionInfo(Exception exception)
    {
        TraceLog.WriteExceptionEntry("---", exception);
    }
    [Conditional("TRACE")]
    public static void WriteDebug(string message)
    {
        Log.Write("DBG", message, null);
    }
    [Conditional("TRACE")]
    public static void WriteDebugException(Exception exception)
    {
        TraceLog.WriteExceptionEntry("DBG", exception);
    }
    [Conditional("TRACE")]
    public static void WriteWarning(string message)
    {
        Log.Write("WRN", message, null);
    }
    [Conditional("TRACE")]
    public static void WriteWarningException(Exception exception)
    {
        TraceLog.WriteExceptionEntry("WRN", exception);
    }
    [Conditional("TRACE")]
    public static void WriteMessage(string message)
    {
        // WriteMessage goes through WriteEntry, so it logs under "ERR" even for ordinary progress
        // messages.
        TraceLog.WriteEntry("ERR", message);
    }
    [Conditional("TRACE")]
    public static void WriteMessageException(Exception exception)
    {
        TraceLog.WriteExceptionEntry("ERR", exception);
    }
}
