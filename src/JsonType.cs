using System;

/// <summary>
/// Member order fixes the underlying integer values, so stored or compared numbers shift if members
/// are reordered.
/// </summary>
internal enum JsonType {
	/// <summary>
	/// Array
	/// </summary>
	Array,
	/// <summary>
	/// Dictionary
	/// </summary>
	Dictionary,
	/// <summary>
	/// String
	/// </summary>
	String,
	/// <summary>
	/// Binary
	/// </summary>
	Binary,
	/// <summary>
	/// DateTime
	/// </summary>
	DateTime,
	/// <summary>
	/// Integer
	/// </summary>
	IntegerNumber,
	/// <summary>
	/// FloatingNumber
	/// </summary>
	FloatingNumber,
	/// <summary>
	/// Boolean
	/// </summary>
	Boolean
}
