using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// State change of a social-network sign-in (the authenticator's browser flow): the new state,
/// the network, and on Success the token, token secret and user identifier the network handed
/// back; on Failed the error text.
/// </summary>
internal sealed class AuthStateEventArgs : EventArgs
{
	private readonly AuthenticationState state;
	private readonly SocialNetwork network;
	private readonly string token;
	private readonly string tokenSecret;
	private readonly string userIdentifier;
	private readonly string error;

	public AuthStateEventArgs(AuthenticationState state, SocialNetwork network) : this(state, network, null, null, null, null)
	{
	}

	public AuthStateEventArgs(AuthenticationState state, SocialNetwork network, string token, string tokenSecret, string userIdentifier, string error)
	{
		this.state = state;
		this.network = network;
		this.token = token;
		this.tokenSecret = tokenSecret;
		this.userIdentifier = userIdentifier;
		this.error = error;
	}

	public AuthenticationState GetState()
	{
		return this.state;
	}

	public SocialNetwork GetNetwork()
	{
		return this.network;
	}

	public string GetToken()
	{
		return this.token;
	}

	public string GetTokenSecret()
	{
		return this.tokenSecret;
	}

	public string GetUserIdentifier()
	{
		return this.userIdentifier;
	}

	public string GetError()
	{
		return this.error;
	}

	/// <summary>
	/// State, network and user identifier; the token and secret are left out of log lines.
	/// </summary>
	public override string ToString()
	{
		return this.state + " " + this.network + " " + this.userIdentifier;
	}
}
