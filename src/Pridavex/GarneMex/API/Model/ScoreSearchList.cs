/*
 * Describes a score search by three scopes (time, social and country) and writes them as a nested
 * JSON request body. The Friends and Nationality scopes take the user's ID or nationality from the
 * session. Equality and hashing compare only the three scopes, not the name. SaveTo always throws,
 * so WriteBody is the only way to serialize the list.
 */
using System;

namespace Pridavex.GarneMex.API.Model
{
	public sealed class ScoreSearchList : SearchList, IEquatable<ScoreSearchList>
	{
		private ScoreSearchListTimeScope _timeScope;

		private ScoreSearchListSocialScope _socialScope;

		private ScoreSearchListCountryScope _countryScope;

		public ScoreSearchListTimeScope TimeScope
		{
			get
			{
				return _timeScope;
			}
		}

		private void SetTimeScope(ScoreSearchListTimeScope value)
		{
			_timeScope = value;
		}

		public ScoreSearchListSocialScope SocialScope
		{
			get
			{
				return _socialScope;
			}
		}

		private void SetSocialScope(ScoreSearchListSocialScope value)
		{
			_socialScope = value;
		}

		public ScoreSearchListCountryScope CountryScope
		{
			get
			{
				return _countryScope;
			}
		}

		private void SetCountryScope(ScoreSearchListCountryScope value)
		{
			_countryScope = value;
		}

		/// <summary>
		/// The name is used as both ID and name, so the base constructor rejects a null or empty
		/// name.
		/// </summary>
		internal ScoreSearchList(string name, ScoreSearchListTimeScope timeScope, ScoreSearchListCountryScope countryScope, ScoreSearchListSocialScope socialScope)
			: base(name, name)
		{
			SetTimeScope(timeScope);
			SetSocialScope(socialScope);
			SetCountryScope(countryScope);
		}

		/// <summary>
		/// True only when all three scopes are None.
		/// </summary>
		internal bool IsDefaultScope()
		{
			if (TimeScope == ScoreSearchListTimeScope.None && SocialScope == ScoreSearchListSocialScope.None)
			{
				if (CountryScope == ScoreSearchListCountryScope.None)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		internal override void SaveTo(IJsonWriter target)
		{
			throw new InvalidOperationException(StringTable.Get(-1558470528));
		}

		/// <summary>
		/// The session is checked first because the Friends and Nationality scopes read
		/// session.User. The name comes first, followed by three nested objects with the scope
		/// properties in the innermost one; each using closes its object on exit.
		/// </summary>
		internal override void WriteBody(IJsonWriter target, Session session)
		{
			if (session == null)
			{
				throw new ArgumentNullException(StringTable.Get(-1558468273));
			}
			using (target.BeginObject())
			{
				target.WriteProperty(StringTable.Get(-1558473998), Name);
				target.WritePropertyName(StringTable.Get(-1558465332));
				using (target.BeginObject())
				{
					target.WritePropertyName(StringTable.Get(-1558470425));
					using (target.BeginObject())
					{
						target.WritePropertyName(StringTable.Get(-1558470424));
						using (target.BeginObject())
						{
							WriteScopes(target, session);
						}
					}
				}
			}
		}

		private void WriteScopes(IJsonWriter target, Session session)
		{
			// Each scope adds at most one entry and None adds nothing. An unlisted value throws,
			// possibly after earlier scopes were written. Example: Days7, None, None writes a
			// single time property.
			switch (TimeScope)
			{
			case ScoreSearchListTimeScope.Days7:
				target.WriteProperty(StringTable.Get(-1558470407), StringTable.Get(-1558470443));
				break;
			case ScoreSearchListTimeScope.Days30:
				target.WriteProperty(StringTable.Get(-1558470407), StringTable.Get(-1558470363));
				break;
			case ScoreSearchListTimeScope.Hours24:
				target.WriteProperty(StringTable.Get(-1558470407), StringTable.Get(-1558470350));
				break;
			case ScoreSearchListTimeScope.Global:
				target.WriteProperty(StringTable.Get(-1558470407), StringTable.Get(-1558470388));
				break;
			case ScoreSearchListTimeScope.None:
				break;
			default:
				throw new InvalidOperationException(StringTable.Get(-1558470383));
			}
			switch (SocialScope)
			{
			case ScoreSearchListSocialScope.Friends:
				target.WriteProperty(StringTable.Get(-1558470336), session.User.ID);
				break;
			case ScoreSearchListSocialScope.None:
				break;
			default:
				throw new InvalidOperationException(StringTable.Get(-1558470305));
			}
			switch (CountryScope)
			{
			case ScoreSearchListCountryScope.Region:
				// Region and Nationality write the same nested object and inner key; Region puts a
				// fixed text there, Nationality the session user's nationality.
				using (target.BeginObject(StringTable.Get(-1558470260)))
				{
					target.WriteProperty(StringTable.Get(-1558470253), StringTable.Get(-1558470171));
				}
				break;
			case ScoreSearchListCountryScope.Nationality:
				using (target.BeginObject(StringTable.Get(-1558470260)))
				{
					target.WriteProperty(StringTable.Get(-1558470253), session.User.Nationality);
				}
				break;
			case ScoreSearchListCountryScope.None:
				break;
			default:
				throw new InvalidOperationException(StringTable.Get(-1558470200));
			}
		}

		public override bool Equals(object obj)
		{
			ScoreSearchList scoreSearchList = obj as ScoreSearchList;
			if (scoreSearchList == null)
			{
				return false;
			}
			return Equals(scoreSearchList);
		}

		/// <summary>
		/// The hash comes from the three scopes that equality compares, so equal lists hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			// The shifts place each scope in its own byte, e.g. values 1, 1 and 2 give 1 ^ 256 ^
			// 131072 = 131329.
			return (int)TimeScope ^ ((int)SocialScope << 8) ^ ((int)CountryScope << 16);
		}

		/// <summary>
		/// The name is not compared, so lists with different names but the same scopes are equal.
		/// </summary>
		public bool Equals(ScoreSearchList other)
		{
			if (other == null)
			{
				return false;
			}
			if (TimeScope == other.TimeScope && SocialScope == other.SocialScope)
			{
				return CountryScope == other.CountryScope;
			}
			return false;
		}
	}
}
