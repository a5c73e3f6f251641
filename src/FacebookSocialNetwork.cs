/*
 * Configures the Facebook entry of SocialNetworkBase from fixed StringTable strings and builds its
 * network request. CreateRequest fills two string dictionaries and hands them, with the network
 * type and a one-element string array, to SocialNetworkRequest, registering OnActionCompleted as
 * its callback.
 */
#pragma warning disable 1591

/// <summary>
/// Facebook network with version 1.0. Its icon source uses the same string that the base
/// constructor receives as identifier.
/// </summary>
internal sealed class FacebookSocialNetwork : global::SocialNetworkBase
{
	private static readonly global::System.Version NetworkVersion = new global::System.Version(1, 0);

	/// <summary>
	/// The base arguments in order are id, session, type, image source, name, identifier, version
	/// and url; the base throws on a null session.
	/// </summary>
	internal FacebookSocialNetwork(global::Pridavex.GarneMex.API.Model.Session session) : base(global::StringTable.Get(-1558449836), session, global::Pridavex.GarneMex.API.Model.SocialNetwork.Facebook, global::Pridavex.GarneMex.API.Model.UserImageSource.Facebook, global::StringTable.Get(-1558449746), global::StringTable.Get(-1558449743), global::FacebookSocialNetwork.NetworkVersion, global::StringTable.Get(-1558449792))
	{

	}
	
	public static global::ImageSourceInfo CreateImageSource()
	{
		return new global::ImageSourceInfo(global::StringTable.Get(-1558449743), global::Pridavex.GarneMex.API.Model.UserImageSource.Facebook);
	}
	
	internal override global::NetworkRequest CreateRequest()
	{
		// Dictionary.Add throws ArgumentException on a duplicate key, so the keys added to each
		// dictionary must differ.
		global::System.Collections.Generic.Dictionary<string, string> parameters = new global::System.Collections.Generic.Dictionary<string, string>();

		global::System.Collections.Generic.Dictionary<string, string> extraParameters = new global::System.Collections.Generic.Dictionary<string, string>();

		parameters.Add(global::StringTable.Get(-1558449694), global::StringTable.Get(-1558449678));
		parameters.Add(global::StringTable.Get(-1558449728), global::StringTable.Get(-1558477558));
		parameters.Add(global::StringTable.Get(-1558449700), global::StringTable.Get(-1558448594));
		parameters.Add(global::StringTable.Get(-1558448626), global::StringTable.Get(-1558448611));

		extraParameters.Add(global::StringTable.Get(-1558448557), global::StringTable.Get(-1558477510));
		// This value also appears as a value in parameters and as the single element of the array
		// below.
		extraParameters.Add(global::StringTable.Get(-1558448475), global::StringTable.Get(-1558448611));

		return new global::SocialNetworkRequest(this.Type, global::StringTable.Get(-1558448472), parameters, global::StringTable.Get(-1558448483), extraParameters, new string[] { global::StringTable.Get(-1558448611) }, new global::System.EventHandler<global::ActionEventArgs>(this.OnActionCompleted));
	}
	
	/// <summary>
	/// Has an empty body, so finished actions change nothing in this object.
	/// </summary>
	private void OnActionCompleted(object sender, global::ActionEventArgs args)
	{
	}
	

}
#pragma warning restore 1591
