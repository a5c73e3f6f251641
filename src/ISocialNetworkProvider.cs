using Pridavex.GarneMex.API.Model;

namespace Pridavex.GarneMex.API
{
	/// <summary>
	/// Lists the social networks the session supports, each with its connection state.
	/// </summary>
	public interface ISocialNetworkProvider
	{
		/// <summary>
		/// Gets all supported social networks.
		/// </summary>
		ISocialNetwork[] SocialNetworks
		{
			get;
		}

		/// <summary>
		/// Gets the social network of the given type.
		/// </summary>
		ISocialNetwork GetSocialNetwork(SocialNetwork socialNetwork);
	}
}
