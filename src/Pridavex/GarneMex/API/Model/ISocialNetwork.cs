using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A social provider is a platform.
	/// </summary>
	public interface ISocialNetwork : IMessageReceiver
	{
		/// <summary>
		/// Gets the social provider type name e.g. facebook.
		/// </summary>
		String Name
		{
			get;
		}

		/// <summary>
		/// Gets the social provider type.
		/// </summary>
		SocialNetwork Type
		{
			get;
		}

		/// <summary>
		/// Gets the URL of the image assigned by the provider.
		/// </summary>
		UserImageSource ImageSource
		{
			// SocialNetwork and UserImageSource number their members differently. Facebook is 2 in
			// one and 4 in the other, so convert between them by name, never by casting.
			get;
		}

		/// <summary>
		/// Gets the portal URL of the provider.
		/// </summary>
		String URL
		{
			get;
		}

		/// <summary>
		/// Gets the API version of the provider.
		/// </summary>
		Version Version
		{
			get;
		}
	}
}
