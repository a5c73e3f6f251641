/*
 * A request that carries no body and does nothing with a reply. Callers register completion
 * handlers through AddCompleted and RemoveCompleted.
 */
using System;
using Pridavex.GarneMex.API.Model;

sealed partial class NotifyingRequest : RequestBase
{
	private event EventHandler<EventArgs> CompletedHandlers;

	internal NotifyingRequest(IGameConnection connection) : base((User)null, connection)
	{
	}

	public void AddCompleted(EventHandler<EventArgs> handler)
	{
		CompletedHandlers += handler;
	}

	public void RemoveCompleted(EventHandler<EventArgs> handler)
	{
		CompletedHandlers -= handler;
	}

	protected override void WriteBody(IJsonWriter writer)
	{
		// Throws on any attempt to write a body, so this request must not reach a step that sends
		// one.
		throw new InvalidOperationException(StringTable.Get(-1558461003));
	}

	protected override void Prepare()
	{
	}

	protected override void HandleResponse(IResponse response)
	{
	}
}
