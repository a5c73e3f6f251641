using System;
using System.Collections.Generic;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// The reply of a social network step: its raw content, the name/value pairs parsed from it and
/// the network it came from.
/// </summary>
internal sealed class ActionEventArgs : EventArgs
{
	private readonly IDictionary<string, string> mValues;

	public ActionEventArgs(string content, IDictionary<string, string> values, SocialNetwork provider)
	{
		mValues = values ?? new Dictionary<string, string>();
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
