using System;

/// <summary>
/// A change of state of a queued node (a request or an operation), with the state it moved to.
/// </summary>
internal class CollectionEventArgs : EventArgs
{
	private readonly ICollectionNode node;
	private readonly RequestState state;

	public CollectionEventArgs(RequestBase request)
	{
		node = request;
		state = request != null ? request.GetState() : RequestState.Waiting;
	}

	public CollectionEventArgs(OperationBase operation)
	{
		node = operation;
		state = operation != null ? operation.State : RequestState.Waiting;
	}

	public ICollectionNode GetRequest()
	{
		return node;
	}

	public ICollectionNode GetCompletingAction()
	{
		return node;
	}

	public RequestState GetState()
	{
		return state;
	}

	/// <summary>
	/// Finished in any way: success, failure or cancel.
	/// </summary>
	public bool IsFinished()
	{
		return state == RequestState.FinishedWithSuccess || state == RequestState.FinishedWithFailure || state == RequestState.FinishedWithCancel;
	}

	public bool IsSuccess()
	{
		return state == RequestState.FinishedWithSuccess;
	}

	public bool HasSucceeded()
	{
		return IsSuccess();
	}
}
