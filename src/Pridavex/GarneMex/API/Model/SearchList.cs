using System;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// A named search that is written to storage only by its ID; loading one is not supported.
	/// </summary>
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
			// An ID is required here, while the name-only constructor passes a null ID to the base
			// entity.
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentNullException(StringTable.acw(-1558472257));
			}
			SetName(name);
		}

		protected SearchList(string name)
			: base(null)
		{
			SetName(name);
		}

		internal override void SaveTo(IStorageTarget target)
		{
			using (((IStorageContext)target).__n4dca6fbd3e09c8f3c5c860f3())
			{
				((IStorageWriter)target).__n234ce031bebe6ad346577508(StringTable.acw(-1558472257), base.ID);
			}
		}

		/// <summary>
		/// By default the request body is just the saved form; subclasses override it to add search
		/// details.
		/// </summary>
		internal virtual void WriteBody(IStorageTarget target, Session session)
		{
			SaveTo(target);
		}

		internal override void LoadFrom(IStorageNode node)
		{
			throw new InvalidOperationException();
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
