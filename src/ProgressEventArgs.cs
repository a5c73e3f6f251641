using System;
using Pridavex.GarneMex.API;

/// <summary>
/// A task that threw while the queue ran it. A handler that deals with the failure marks the
/// event handled; otherwise the queue logs the exception.
/// </summary>
internal sealed class ProgressEventArgs : EventArgs
{
	private readonly IObservableSource source;
	private readonly ICollectionNode task;
	private readonly Exception exception;
	private bool handled;

	public ProgressEventArgs(IObservableSource source, ICollectionNode task, Exception exception)
	{
		this.source = source;
		this.task = task;
		this.exception = exception;
	}

	public IObservableSource GetSource()
	{
		return source;
	}

	public ICollectionNode GetRequest()
	{
		return task;
	}

	public Exception GetException()
	{
		return exception;
	}

	/// <summary>
	/// The status the failure ends with: the task's own error status, else a connection error.
	/// </summary>
	public StatusCode GetStatusCode()
	{
		RequestBase request = task as RequestBase;
		return request != null && request.GetError() != null ? request.GetError().Status : StatusCode.InvalidServerConnection;
	}

	public bool IsHandled()
	{
		return handled;
	}

	public void SetHandled(bool value)
	{
		handled = value;
	}

	/// <summary>
	/// True when the task had already been cancelled, so its failure needs no report.
	/// </summary>
	public bool IsCancelled()
	{
		RequestBase request = task as RequestBase;
		return request != null && (request.GetState() == RequestState.Cancelling || request.GetState() == RequestState.FinishedWithCancel);
	}
}
