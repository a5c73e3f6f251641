/*
 * A link between a user and one social network: an id that is empty when not connected, the
 * network's identifier text and the network type, read from and written to JSON.
 */
using System;
using Pridavex.GarneMex.API.Model;

//
// INTERNAL
//
internal sealed class SocialNetworkConnection : Entity
{
    private string _identifier;
    private SocialNetwork _network;
    
    /// <summary>
    /// The base constructor gets the JSON id, or null when absent. A non-empty identifier argument
    /// then overrides whatever _identifier holds, and FormatException is thrown if no identifier
    /// results.
    /// </summary>
    internal SocialNetworkConnection(IJsonValue json, string identifier, SocialNetwork network) 
        : base(json["id", (string)null].StringValue, json)
    {
        this._network = network;
        if(!String.IsNullOrEmpty(identifier))
        {
            _identifier = identifier;
        }
        if(String.IsNullOrEmpty(_identifier))
        {
            throw new FormatException("Identifier is nil or empty");
        }
    }
    
    /// <summary>
    /// Without an identifier argument, _identifier must already be set during base construction;
    /// otherwise this throws FormatException.
    /// </summary>
    internal SocialNetworkConnection(IJsonValue json) 
        : base(json["id", (string)null].StringValue, json)
    {
        if(String.IsNullOrEmpty(_identifier))
        {
            throw new FormatException("Identifier is nil or empty");
        }
    }
    
    public string GetIdentifier()
    {
        return _identifier;
    }
    
    public SocialNetwork GetProvider()
    {
        return _network;
    }
    
    /// <summary>
    /// Connected means a non-empty ID, independent of the identifier.
    /// </summary>
    public bool IsConnected()
    {
        return !String.IsNullOrEmpty(ID);
    }
    
    internal override void LoadFrom(IJsonValue json)
    {
        if(json == null)
        {
            throw new ArgumentNullException("json");
        }
        _identifier = json["identifier", (string)null].StringValue;
        // A missing type reads as 0 and is cast to SocialNetwork as it is.
        _network = (SocialNetwork)json["type", 0].Int32Value;
    }
    
    internal override void SaveTo(IJsonWriter writer)
    {
        using(writer.WriteObject())
        {
            writer.WriteProperty("id", ID);
            writer.WriteProperty("identifier", GetIdentifier());
            writer.WriteProperty("type", (int)GetProvider());
        }
    }
    
    internal override void SaveAll(IJsonWriter writer)
    {
        SaveTo(writer);
    }
    
    public override string ToString()
    {
        if(IsConnected())
        {
            return GetIdentifier() + " (connected)";
        }
        return GetIdentifier() + " (no id)";
    }
}
