/*
 * Base for named search lists built on an Entity with an ID. The two-argument constructor requires
 * a non-empty ID, and the one-argument one passes a null ID. SaveTo writes an object holding only
 * the ID, and WriteBody defaults to it. Loading from JSON always throws.
 */
using System;

namespace Pridavex.GarneMex.API.Model
{
	public class SearchList : Entity
	{
		private string _name;

		public string Name
		{
			get
			{
				return _name;
			}
		}

		private void SetName(string name)
		{
			_name = name;
		}

		protected bool HasValidName
		{
			get
			{
				return !string.IsNullOrEmpty(Name);
			}
		}

		protected SearchList(string id, string name)
			: base(id)
		{
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException(StringTable.Get(-1558472257));
			}
			SetName(name);
		}

		protected SearchList(string name)
			: base((string)null)
		{
			SetName(name);
		}

		internal override void SaveTo(IJsonWriter target)
		{
			using (target.BeginObject())
			{
				target.WriteProperty(StringTable.Get(-1558472257), base.ID);
			}
		}

		/// <summary>
		/// ScoreSearchList overrides this to write its scopes, which need the session.
		/// </summary>
		internal virtual void WriteBody(IJsonWriter target, Session session)
		{
			SaveTo(target);
		}

		internal override void LoadFrom(IJsonValue node)
		{
			throw new InvalidOperationException();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
