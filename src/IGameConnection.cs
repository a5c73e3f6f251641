using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Connection events report through ConnectionArgs; dispose to release the connection.
/// </summary>
internal interface IGameConnection: IDisposable {
	event EventHandler<ConnectionArgs> Connected;
	event EventHandler<ConnectionArgs> ConnectionFailed;
	event EventHandler<ConnectionArgs> Disconnected;
	event EventHandler<ConnectionArgs> DataFailed;
	/// <summary>
	/// Every Send and EnsureConnected overload takes a force flag.
	/// </summary>
	void EnsureConnected(Game game, bool force);
	void EnsureConnected(bool force);
	void Send(RequestBase request, bool force);
	void Send(RequestBase request, string data, bool force);
	void Cancel();
	void AbandonConnection();
	string ClientID { get; }
	/// <summary>
	/// Timeout is read and written by callers.
	/// </summary>
	int Timeout { get; set; }
	bool HasConnection();
	bool IsConnected();
	void Connect(Game game, RequestState state);
	void Connect(RequestState state);
	Session GetSession();
	/// <summary>
	/// The session whose licence and credentials the requests use.
	/// </summary>
	Session GetCredentials();
	string GetSessionToken();
	/// <summary>
	/// The terms that were in force when the connection first heard from the server.
	/// </summary>
	string GetAcceptedTerms();
	void SendRawRequest(RequestBase request, string url, EventHandler<HttpResponse> completion);
}
