/*
 * Resolves social network types against one lazily built set of network objects bound to the
 * session, returning the network, a new request or its identifier. Lookups throw
 * ArgumentOutOfRangeException for a type with no matching network. Connection data is read from a
 * JSON object by using each network's identifier as a key, read from a JSON array, or written to
 * one. A separate static table maps UserImageSource values to string keys in both directions.
 */
using Pridavex.GarneMex.API;
using Pridavex.GarneMex.API.Model;
using System;
using System.Collections.Generic;

internal sealed class ImageSourceConverter : ISocialNetworkProvider
{
	private readonly Session _session;
	/// <summary>
	/// Null until the first call to GetSocialNetworks; after that the same three instances serve
	/// every lookup on this converter.
	/// </summary>
	private SocialNetworkBase[] _socialNetworks;
	/// <summary>
	/// Static, so it is shared by all converters and built once. Its entry order decides which key
	/// a source maps to if two entries share a source.
	/// </summary>
	private static ImageSourceInfo[] _socialNetworkSerializationMappers;
	public ISocialNetwork[] SocialNetworks
	{
		get
		{
			return this.GetSocialNetworks();
		}
	}
	internal ImageSourceConverter(Session session)
	{
		if (session == null)
		{
			throw new ArgumentNullException("session");
		}
		this._session = session;
	}
	/// <summary>
	/// Linear search over the cached networks; the first network whose Type equals type is
	/// returned.
	/// </summary>
	public ISocialNetwork GetSocialNetwork(SocialNetwork type)
	{
		ISocialNetwork[] socialNetworks = this.SocialNetworks;
		for (int i = 0; i < socialNetworks.Length; i++)
		{
			ISocialNetwork socialNetwork = socialNetworks[i];
			if (type == socialNetwork.Type)
			{
				return socialNetwork;
			}
		}
		throw new ArgumentOutOfRangeException("type");
	}
	public NetworkRequest CreateRequest(SocialNetwork type)
	{
		SocialNetworkBase[] socialNetworks = this.GetSocialNetworks();
		for (int i = 0; i < socialNetworks.Length; i++)
		{
			SocialNetworkBase socialNetworkBase = socialNetworks[i];
			if (type == socialNetworkBase.Type)
			{
				return socialNetworkBase.CreateRequest();
			}
		}
		throw new ArgumentOutOfRangeException("type");
	}
	/// <summary>
	/// Returns that network's identifier. The same value is used as the JSON key for its
	/// connection data.
	/// </summary>
	public string GetIdentifier(SocialNetwork type)
	{
		SocialNetworkBase[] socialNetworks = this.GetSocialNetworks();
		for (int i = 0; i < socialNetworks.Length; i++)
		{
			SocialNetworkBase socialNetworkBase = socialNetworks[i];
			if (type == socialNetworkBase.Type)
			{
				return socialNetworkBase.GetIdentifier();
			}
		}
		throw new ArgumentOutOfRangeException("type");
	}
	private SocialNetworkBase[] GetSocialNetworks()
	{
		if (this._socialNetworks == null)
		{
			// The order set here is the order of lookups and of the connections returned by
			// GetMatchingEntries.
			SocialNetworkBase[] array = new SocialNetworkBase[3];
			array[0] = new FacebookSocialNetwork(this._session);
			array[1] = new TwitterSocialNetwork(this._session);
			array[2] = new MySpaceSocialNetwork(this._session);
			this._socialNetworks = array;
		}
		return this._socialNetworks;
	}
	private static ImageSourceInfo[] GetSocialNetworkSerializationMappers()
	{
		if (ImageSourceConverter._socialNetworkSerializationMappers == null)
		{
			ImageSourceConverter._socialNetworkSerializationMappers = new ImageSourceInfo[]
			{
				new ImageSourceInfo("Pridavex", UserImageSource.Pridavex),
				FacebookSocialNetwork.CreateImageSource(),
				TwitterSocialNetwork.CreateImageSource(),
				MySpaceSocialNetwork.CreateImageSource()
			};
		}
		return ImageSourceConverter._socialNetworkSerializationMappers;
	}
	/// <summary>
	/// Builds at most one connection per network, taken from the member named by that network's
	/// identifier; an object with none of these keys gives an empty array.
	/// </summary>
	internal IEnumerable<SocialNetworkConnection> GetMatchingEntries(IJsonValue value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		List<SocialNetworkConnection> list = new List<SocialNetworkConnection>();
		SocialNetworkBase[] socialNetworks = this.GetSocialNetworks();
		for (int i = 0; i < socialNetworks.Length; i++)
		{
			SocialNetworkBase socialNetworkBase = socialNetworks[i];
			// A network whose identifier is missing from value is skipped rather than added as an
			// empty connection.
			ImageSourceConverter.AddConnection(list, value, socialNetworkBase.GetIdentifier(), socialNetworkBase.Type);
		}
		return list.ToArray();
	}
	private static SocialNetworkConnection AddConnection(IList<SocialNetworkConnection> list, IJsonValue value, string identifier, SocialNetwork type)
	{
		// Stays null when the key is absent, and then nothing is added to list.
		SocialNetworkConnection result = null;
		if (value.Contains(identifier))
		{
			result = new SocialNetworkConnection(value[identifier], identifier, type);
			list.Add(result);
		}
		return result;
	}
	internal IEnumerable<SocialNetworkConnection> Deserialize(IJsonValue value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		List<SocialNetworkConnection> list = new List<SocialNetworkConnection>();
		// Each array element becomes one connection, in array order, through the single-argument
		// constructor.
		foreach (IJsonValue current in value.ArrayItems)
		{
			list.Add(new SocialNetworkConnection(current));
		}
		return list.ToArray();
	}
	internal void Serialize(IJsonWriter writer, IEnumerable<SocialNetworkConnection> socialProviderDataList)
	{
		if (socialProviderDataList == null)
		{
			throw new ArgumentNullException("socialProviderDataList");
		}
		if (writer == null)
		{
			throw new ArgumentNullException("valueSetter");
		}
		// The entries are written through writer while this array scope is open; the finally block
		// closes the scope even if SaveTo throws.
		IPrimitiveWriter array = writer.WriteArray();
		try
		{
			foreach (SocialNetworkConnection current in socialProviderDataList)
			{
				current.SaveTo(writer);
			}
		}
		finally
		{
			if (array != null)
			{
				array.Dispose();
			}
		}
	}
	/// <summary>
	/// Returns the key of the first entry whose source matches; a source with no entry gives
	/// string.Empty.
	/// </summary>
	internal static string GetImageSourceName(UserImageSource source)
	{
		ImageSourceInfo[] imageSources = ImageSourceConverter.GetSocialNetworkSerializationMappers();
		for (int i = 0; i < imageSources.Length; i++)
		{
			ImageSourceInfo imageSourceInfo = imageSources[i];
			if (source == imageSourceInfo.GetSource())
			{
				return imageSourceInfo.GetKey();
			}
		}
		return string.Empty;
	}
	internal static UserImageSource ParseImageSource(string imageSourceString)
	{
		// Null and empty text map to None without building or consulting the table.
		if (string.IsNullOrEmpty(imageSourceString))
		{
			return UserImageSource.None;
		}
		ImageSourceInfo[] imageSources = ImageSourceConverter.GetSocialNetworkSerializationMappers();
		for (int i = 0; i < imageSources.Length; i++)
		{
			ImageSourceInfo imageSourceInfo = imageSources[i];
			// Case-insensitive, so "pridavex" parses as Pridavex. Unmatched text falls through to
			// None.
			if (string.Compare(imageSourceString, imageSourceInfo.GetKey(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return imageSourceInfo.GetSource();
			}
		}
		return UserImageSource.None;
	}
}
