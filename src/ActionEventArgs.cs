using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// The reply of a social network step: its raw content, the name/value pairs parsed from it and
/// the network it came from.
/// </summary>
internal sealed class ActionEventArgs : EventArgs
{
	private readonly string mContent;
	private readonly IDictionary<string, string> mValues;
	private readonly SocialNetwork mProvider;

	public ActionEventArgs(string content, IDictionary<string, string> values, SocialNetwork provider)
	{
		mContent = content;
		mValues = values ?? new Dictionary<string, string>();
		mProvider = provider;
	}

	public string GetContent()
	{
		return mContent;
	}

	public SocialNetwork GetProvider()
	{
		return mProvider;
	}

	/// <summary>
	/// The value parsed for key, or null when the reply has none.
	/// </summary>
	public string GetValue(string key)
	{
		string value;
		return key != null && mValues.TryGetValue(key, out value) ? value : null;
	}
}
