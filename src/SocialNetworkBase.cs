#pragma warning disable 1591

using System;

/// <summary>
/// Base for a social network bound to one session. Its values are fixed at construction and it is
/// never serialized.
/// </summary>
internal abstract class SocialNetworkBase : global::Pridavex.GarneMex.API.Model.Entity, global::Pridavex.GarneMex.API.Model.IMessageReceiver, global::Pridavex.GarneMex.API.Model.ISocialNetwork
{
	private readonly global::Pridavex.GarneMex.API.Model.Session session;
	
	private readonly global::Pridavex.GarneMex.API.Model.SocialNetwork type;
	
	private readonly global::Pridavex.GarneMex.API.Model.UserImageSource imageSource;
	
	private readonly string name;
	
	private readonly string identifier;
	
	private readonly string url;
	
	private readonly global::System.Version version;
	
	internal abstract global::NetworkRequest CreateRequest();

	/// <summary>
	/// Rejects a null session or version, and null or empty name, identifier or url. The enum values type and imageSource
	/// are not checked. The url argument is stored as URL.
	/// </summary>
	protected SocialNetworkBase(string id, global::Pridavex.GarneMex.API.Model.Session session, global::Pridavex.GarneMex.API.Model.SocialNetwork type, global::Pridavex.GarneMex.API.Model.UserImageSource imageSource, string name, string identifier, global::System.Version version, string url) : base(id)
	{
		if (session == null)
		{

			throw new global::System.ArgumentNullException(global::StringTable.Get(-1558468273));

		}
		if (global::System.String.IsNullOrEmpty(name))
		{

			throw new global::System.ArgumentNullException(global::StringTable.Get(-1558473998));

		}
		if (global::System.String.IsNullOrEmpty(identifier))
		{

			throw new global::System.ArgumentNullException(global::StringTable.Get(-1558473918));

		}
		if (version == null)
		{

			throw new global::System.ArgumentNullException(global::StringTable.Get(-1558471610));

		}
		if (global::System.String.IsNullOrEmpty(url))
		{

			throw new global::System.ArgumentNullException(global::StringTable.Get(-1558449852));

		}
		this.session = session;

		this.type = type;

		this.imageSource = imageSource;

		this.name = name;

		this.identifier = identifier;

		this.version = version;

		this.url = url;

	}
	
	public string Name
	{
		get
		{

			return this.name;

		}
	}
	
	/// <summary>
	/// The network's identifier: the key of its connection data.
	/// </summary>
	public string GetIdentifier()
	{
		
		return this.identifier;

	}
	
	public global::Pridavex.GarneMex.API.Model.SocialNetwork Type
	{
		get
		{
			return this.type;
		}
	}
	
	public global::Pridavex.GarneMex.API.Model.UserImageSource ImageSource
	{
		get
		{
			return this.imageSource;
		}
	}
	
	public string URL
	{
		get
		{

			return this.url;

		}
	}
	
	public global::System.Version Version
	{
		get
		{

			return this.version;

		}
	}
	
	/// <summary>
	/// Connected only when the session holds a connection for this network type and IsConnected() on it is
	/// true. If there is no connection it is false.
	/// </summary>
	public bool IsConnected
	{
		get
		{

			global::SocialNetworkConnection connection = this.session.FindSocialNetworkInfo(this.Type);

			return connection != null && connection.IsConnected();

		}
	}
	
	/// <summary>
	/// Returns the session's fallback HTTP configuration and creates
	/// nothing.
	/// </summary>
	protected global::IHttpConfiguration GetFallbackEndpoint()
	{
		return this.session.GetFallbackEndpoint();
	}
	
	internal override void SaveTo(global::IJsonWriter writer)
	{
		throw new global::System.InvalidOperationException(global::StringTable.Get(-1558449802));
	}

	internal override void LoadFrom(global::IJsonValue value)
	{
		throw new global::System.InvalidOperationException(global::StringTable.Get(-1558449802));
	}
	
	public override string ToString()
	{

		return this.Name;

	}
	

}
#pragma warning restore 1591
