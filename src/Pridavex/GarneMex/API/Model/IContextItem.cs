using System;
using System.Collections.Generic;

namespace Pridavex.GarneMex.API.Model
{
	/// <summary>
	/// Defines a context item when pushing a notification through a provider e.g. twitter.
	/// </summary>
	public interface IContextItem : IEnumerable<KeyValuePair<String, object>>
	{
		/// <summary>
		/// Pushes a string context parameter with the given name.
		/// If a context parameter with the given name or a structure
		/// with the given name was already pushed once before, the old
		/// parameter will be overwritten with the new value.
		/// The name must be a valid XML element name.		
		/// </summary>
		/// <param name="name">The context name.</param>
		/// <param name="value">The context value.</param>
		void Add(String name, String value);

		/// <summary>
		/// Pushes a int context parameter with the given name.
		/// If a context parameter with the given name or a structure
		/// with the given name was already pushed once before, the old
		/// parameter will be overwritten with the new value.
		/// The name must be a valid XML element name
		/// </summary>
		/// <param name="name">The context name.</param>
		/// <param name="value">The context value.</param>
		void Add(String name, int value);

		/// <summary>
		/// Depending on the type of the parameter, this method adds
		/// a context parameter or either a string or an int.
		/// If the parameter is neither a string nor an int, an ArgumentError will be thrown.
		/// If a context parameter with the given name or a structure
		/// with the given name was already pushed once before, the old
		/// parameter will be overwritten with the new value.
		/// The name must be a valid XML element name.		
		/// </summary>
		/// <param name="name">The context name.</param>
		/// <param name="value">The context value.</param>
		void AddItem(String name, Object value);

 		/// <summary>
		/// Adds and retrieves a new context item object to the specified name.
		/// If a context parameter with the given name or a structure
		/// with the given name was already pushed once before, the old
		/// parameter will be overwritten with the new value.
		/// The name must be a valid XML element name 		
		/// </summary>
		/// <returns>The added and retrieved context item object.</returns>
		/// <param name="name">Name of the context parameter.</param>
		IContextItem AddObject(String name);

		/// <summary>
		/// Checks if an context parameter with the given name was already assigned to the context item before.
		/// </summary>
		/// <returns>True if the field does exists. False otherwise.</returns>
		/// <param name="name">The name of the context parameter.</param>
		bool Contains(String name);

		/// <summary>
		/// Gets the context parameter with the given name.
		/// If the name does not exists, null is returned.
		/// </summary>		
		/// <returns>The value.</returns>
		/// <param name="name">The name of the context parameter.</param>
		Object Get(String name);

		/// <summary>
		/// Removes the context parameter with the given name. 
		/// If the name does not exists, nothing happens.	
		/// </summary>
		/// <param name="name">The name of the parameter to be deleted.</param>
		void Remove(String name);

		/// <summary>
		/// Removes all the parameters specified in the context item.
		/// </summary>
		void Clear();

		/// <summary>
		/// The number of parameters added to the context item.
		/// </summary>
		int Count
		{
			// Adding an existing name replaces its value, so Count grows only for new names.
			// Removing a name that is not present leaves Count unchanged.
			get;
		}

		/// <summary>
		/// Gets the value of the parameter specified by a defaultValue.
		/// </summary>
		/// <returns>The value of the parameter if it's well defined, otherwide the defaultValue.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="defaultValue">The default value to be assigned if none was found.</param>
		[System.Runtime.CompilerServices.IndexerName("NamedStringValue")]
		string this[String name, string defaultValue] 
		{
			// Returns defaultValue when name is absent. Both indexers are overloads that differ
			// only in the type of defaultValue, so item["k", "none"] selects this one.
			get;
		}

		/// <summary>
		/// Gets the value of the parameter specified by a defaultValue.
		/// </summary>
		/// <returns>The value of the parameter if it's well defined, otherwide the defaultValue.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="defaultValue">The default value to be assigned if none was found.</param>
		[System.Runtime.CompilerServices.IndexerName("NamedStringValue")]
		int this[String name, int defaultValue] 
		{
			// Selected when defaultValue is an int. For example, item["k", 0] returns 0 when k is
			// absent. The compiler requires every indexer of a type to carry the same IndexerName,
			// so rename both together.
			get;
		}
	}
}
