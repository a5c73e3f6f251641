using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// Twitter network with version 1.0. Its sign-in runs on the server's sign-in page in the
/// browser (SocialNetworkRequest), which hands the browser back to the return page with the token.
/// </summary>
internal sealed class TwitterSocialNetwork : SocialNetworkBase
{
	private const string Key = "twitter";

	private static readonly Version NetworkVersion = new Version(1, 0);

	internal TwitterSocialNetwork(Session session) : base(Key, session, SocialNetwork.Twitter, UserImageSource.Twitter, "Twitter", Key, NetworkVersion, "https://twitter.com/")
	{
	}

	public static ImageSourceInfo CreateImageSource()
	{
		return new ImageSourceInfo(Key, UserImageSource.Twitter);
	}

	internal override NetworkRequest CreateRequest()
	{
		return new SocialNetworkRequest(this.Type, Key + "/authorize", new Dictionary<string, string>(), Key + "/return", new Dictionary<string, string>(), new string[0], null);
	}
}
