/*
 * A POST request that connects a user to a social network, sending that network's token, secret
 * and user identifier along with the device. WriteParameters builds the body under login, naming
 * the network object by the session's identifier for the network. HandleResponse passes the
 * matching registry entries from the reply to the session, then lets the base handling run.
 */
using System;
using Pridavex.GarneMex.API.Model;

//
// INTERNAL - User && SocialNetwork
//
internal sealed class SocialConnectRequest : RequestWriterBase
{
    private SocialNetwork _type;
    
    private string _token;
    private string _secret;
    private string _identifier;

    public SocialConnectRequest(Game game, Device device, User user, SocialNetwork type, string token, string secret, string identifier, IGameConnection connection) : base(game, user, connection) 
    {
        Method = "POST";
        SetNetwork(type);
        SetToken(token);
        SetTokenSecret(secret);
        SetUserIdentifier(identifier);
        BodyDevice = device;
    }
    
    public SocialNetwork Network()
    {
        return _type;
    }
    
    private void SetNetwork(SocialNetwork value)
    {
        _type = value;
    }
    
    public string Token()
    {
        return _token;
    }
    
    private void SetToken(string value)
    {
        _token = value;
    }
    
    public string TokenSecret()
    {
        return _secret;
    }
    
    private void SetTokenSecret(string value)
    {
        _secret = value;
    }

    public string UserIdentifier()
    {
        return _identifier;
    }
    
    private void SetUserIdentifier(string value)
    {
        _identifier = value;
    }
    
    /// <summary>
    /// The user in the reply carries the server's connections under the networks' keys; the
    /// session takes them over before the request is reported finished.
    /// </summary>
    protected override void HandleResponse(IResponse response)
    {
        IJsonValue body = response.GetBody();
        // The key is looked up through StringTable, and the session is updated only when the body
        // has that key; otherwise its connections are left as they were.
        if (body != null && body.Contains(StringTable.Get(-1558470902)))
        {
            Session session = GetConnection().GetSession();
            // GetMatchingEntries turns the reply value into entries of the session's registry,
            // which SetSocialNetworkConnections then receives.
            session.SetSocialNetworkConnections(session.GetSocialNetworkRegistry().GetMatchingEntries(body[StringTable.Get(-1558470902)]));
        }
        base.HandleResponse(response);
    }

    /// <summary>
    /// The network scope is named from the session's identifier for Network(), so the connection's
    /// session must be set before writing.
    /// </summary>
    protected override void WriteParameters(IJsonWriter writer)
    {
        // The using blocks close network, then login, then the root object, even if a write
        // throws.
        using(IObjectWriter root = writer.WriteObject())
        {               
            using(IObjectWriter login = root.WriteObject("login"))
            {
                login.WriteProperty("id", User.ID);
                writer.WriteProperty("game_id", Game.ID);
                using(IObjectWriter network = login.WriteObject(GetConnection().GetSession().GetSocialNetworkIdentifier(Network())))
                {
                    // Empty values use the name-only WriteProperty overload instead of being
                    // skipped.
                    if(String.IsNullOrEmpty(Token()))
                    {
                        network.WriteProperty("access_token");
                    }
                    else
                    {
                        network.WriteProperty("access_token", Token());
                    }
                    if(String.IsNullOrEmpty(TokenSecret()))
                    {
                        network.WriteProperty("secret");
                    }
                    else
                    {
                        network.WriteProperty("secret", TokenSecret());
                    }
                    if(String.IsNullOrEmpty(UserIdentifier()))
                    {
                        network.WriteProperty("identifier");
                    }
                    else
                    {
                        network.WriteProperty("identifier", UserIdentifier());
                    }
                }
            }
        }
    }
}
