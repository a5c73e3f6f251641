using System;
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Sends a <see cref="Message"/> of a <see cref="User"/> within a <see cref="Game"/> to the server.
/// <para>
/// The request fails if the message may not be posted.
/// </para>
/// </summary>
sealed class SendMessageRequest : RequestBase
{
    /// <summary>
    /// Both fields are set only from the constructor, after validation, so they are non-null for
    /// the life of the request.
    /// </summary>
    private Game     mGame;
    private Message  mMessage;
	
	/// <summary>
	/// Constructs an instance of a <b>SendMessageRequest</b>.
	/// </summary>
	/// <param name="game">game</param>
	/// <param name="user">submitter user</param>
	/// <param name="message">message</param>
	/// <param name="connection">connection</param>
	public SendMessageRequest(Game game, User user, Message message, IGameConnection connection) : base(user, connection)
	{
		// Validation runs before anything is stored, so a failed check leaves no partly built
		// request.
		if (game == null)
            throw new ArgumentNullException("game");

        // A game without an id cannot be placed in the request path built in Prepare.
        if (!game.HasId())
            throw new ArgumentOutOfRangeException("game");

        if (user == null)
            throw new ArgumentNullException("user");

        if (message == null)
            throw new ArgumentNullException("message");

        // A message with no receivers, or with no target, is rejected here rather than sent to the
        // server.
        if (message.ReceiverCount == 0)
            throw new ArgumentException("message.Receivers");

        if (message.Target == null)
            throw new ArgumentException("message.Target");

		SetHttpMethod(StringTable.Get(-1558461590));
		SetGame(game);
		SetMessage(message);
	}

	/// <summary>
	/// The <see cref="Game"/> the message is sent in.
	/// </summary>
	public Game GetGame()
	{
	    return mGame;
	}

	private void SetGame(Game game)
	{
	    mGame = game;
	}

	/// <summary>
	/// The <see cref="Message"/> that is sent.
	/// </summary>
	public Message GetMessage()
	{
	    return mMessage;
	}

	private void SetMessage(Message message)
	{
	    mMessage = message;
	}

	/// <summary>
	/// The path joins the game id and the submitting user's id, so both must be set before the
	/// request runs.
	/// </summary>
	protected override void Prepare()
	{
		SetPath(StringTable.Get(-1558461868) + GetGame().ID + StringTable.Get(-1558461815) + GetUser().ID + StringTable.Get(-1558447533));
	}

	/// <summary>
	/// Checked when the request runs rather than in the constructor, so a message's post permission
	/// is read as it stands at send time.
	/// </summary>
	protected override RequestStepResult CheckPreconditions()
	{
	    if (!GetMessage().IsPostAllowed)
	    {
	        // Fails the request without contacting the server; the base checks are skipped in this
	        // case.
	        SetError(new PridavexError("Message provider is not connected", StatusCode.MessageProviderNotConnected, ErrorCode.RegistrationIncomplete));
            return RequestStepResult.FinishWithFailure;
        }
        return base.CheckPreconditions();
    }

    /// <summary>
    /// Writes the message as the request body.
    /// </summary>
    protected override void WriteBody(IJsonWriter writer)
    {
        // Disposing the scope returned by WriteObject ends the object, so the message is written
        // inside the braces.
        using (writer.WriteObject())
        {
            writer.WritePropertyName("message");
            GetMessage().WriteMessage(writer);
        }
    }

	/// <summary>
	/// The response body is not read; any non-error response counts as success.
	/// </summary>
	protected override void HandleResponse(IResponse response)
	{
		SetState(RequestState.FinishedWithSuccess);
	}
}
