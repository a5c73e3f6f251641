/*
 * Fetches a user list in one call outside the base request flow. Start sends the call through an
 * uploader created from the connection's session, and the completed or failed handler sets the
 * items or the error, then the final state. The list arrives whole, so the range covers every
 * parsed user and no next page is reported.
 */
using System;
using System.Collections;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using Range = Pridavex.GarneMex.API.Model.Range;

sealed class FetchUsersRequest : ControllerRequest
{
	public FetchUsersRequest(Game game, User user, IGameConnection connection) : base(game, user, connection)
	{
	}

	protected override RequestStepResult CheckPreconditions()
	{
		return RequestStepResult.Continue;
	}

	protected override void WriteBody(IJsonWriter writer)
	{
	}

	protected override void Prepare()
	{
	}

	protected override void Start()
	{
		// The user ID and the game come from the connection's session, not from the constructor's
		// arguments.
		IImageUploader uploader = GetConnection().GetSession().GetRequestEndpoint().CreateUploader(GetConnection().GetSession().User.ID, null, null, GetConnection().GetSession().GetGame());
		uploader.AddCompletedHandler(new EventHandler<HttpResponse>(OnRequestCompleted));
		uploader.AddFailedHandler(new EventHandler<HttpResponse>(OnRequestFailed));
		// Both branches send the same path; the HTTP method decides only which send call is used.
		if (UsesGetMethod())
		{
			uploader.SendAsync(StringTable.Get(-1558476183), BodyFormat.Default);
			return;
		}
		uploader.Send(StringTable.Get(-1558476183), BodyFormat.Default);
	}

	private void OnRequestFailed(object sender, HttpResponse response)
	{
		SetError(new PridavexError(StringTable.Get(-1558447376), StatusCode.RequestServerUnavailable));
		SetState(RequestState.FinishedWithFailure);
	}

	private void OnRequestCompleted(object sender, HttpResponse response)
	{
		IList users = ParseUsers(response.GetContent());
		SetHasNextPage(false);
		// Three parsed users give Range(0, 3); a null parse result gives Range(0, 0).
		SetRange(new Range(0, users != null ? users.Count : 0));
		SetItems(users);
		SetState(RequestState.FinishedWithSuccess);
	}

	/// <summary>
	/// Returns null because OnRequestCompleted sets the items instead.
	/// </summary>
	protected override IList ParseList(IResponse response)
	{
		return null;
	}

	private IList ParseUsers(string content)
	{
		return CollectionHelper.FromJson(content, StringTable.Get(-1558447402));
	}
}
