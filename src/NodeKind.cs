/// <summary>
/// Writer state
/// </summary>
internal enum NodeKind {
	/// <summary>
	/// Nothing
	/// </summary>
	Nothing,
	/// <summary>
	/// Object
	/// </summary>
	Object,
	/// <summary>
	/// Array
	/// </summary>
	Array,
	/// <summary>
	/// MemberValue
	/// </summary>
	MemberValue
}
